using System;
using Xamarin.Forms;

namespace TalvaFen.Interface
{
    /// <summary>
    /// Interface functions - IBarCodeGen
    /// <para>Interface that provides operations for barcode generation.</para>
    /// </summary>
    public interface IBarCodeGen
    {
        /// <summary>
        /// Interface function - IBarCodeGen - bMapBarCodeGen.
        /// <para>Function that returns an Image Source Object. It asks for a string type Bar Code Content</para>
        /// </summary>
        /// <param name="BCContent">Parameter for the BarCode content</param>
        ImageSource bMapBarCodeGen(string BCContent);
    }
}
