namespace TalvaFen.Interface
{
    /// <summary>
    /// Interface functions - ISerialNumGen
    /// <para>Interface that contains operations for serial number generation.</para>
    /// </summary>
    public interface ISerialNumGen
    {
        /// <summary>
        /// Interface function - ISerialNumGen - SerialNumGen.
        /// <para>Function that generates and returns a serial number.</para>
        /// </summary>
        /// <returns></returns>
        string SerialNumGen();
    }
}
