/*
 * Declares a public delegate with the same signature, usable outside the assembly.
 */
namespace TalvaFen
{
    public delegate void TimerCallback2(object state);
}
