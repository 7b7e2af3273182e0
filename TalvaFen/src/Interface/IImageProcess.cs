/*
 * Contract for platform image work: turning an image file path into a rotated ImageSource or a
 * byte array, turning bytes back into an ImageSource, and saving bytes for an employee sequence.
 * The methods are independent, and none needs another called first.
 */
using System;
using System.Net.NetworkInformation;
using Xamarin.Forms;

namespace TalvaFen.Interface
{
    /// <summary>
    /// BitmapTo64 returns raw bytes, and that array matches the type ConvertByteToImage accepts.
    /// </summary>
    public interface IImageProcess
    {
        /// <summary>
        /// Interface function - IImageProcess - RotateBitmap.
        /// <para>Function that rotates a bitmap.</para>
        /// </summary>
        /// <param name="ImagePath"></param>
        ImageSource rotateBitmap(string ImagePath);

        /// <summary>
        /// Interface function - IImageProcess - BitmapTo64.
        /// <para>Function that converts bitmap to 64.</para>
        /// </summary>
        /// <param name="ImagePath"></param>
        Byte[] BitmapTo64(string ImagePath);

        /// <summary>
        /// Interface function - IImageProcess - ConvertByteToImage.
        /// <para>Function that converts a Byte to an Image.</para>
        /// </summary>
        /// <param name="ByteSource"></param>
        /// <returns></returns>
        ImageSource ConvertByteToImage(Byte[] ByteSource);

        /// <summary>
        /// Save the image to the camera
        /// </summary>
        /// <param name="ByteSource">Byte[]</param>
        void ConvertByteToImageSave(int EmpSeq, Byte[] ByteSource);
    }
}
