/*
 * Declares an internal callback delegate that takes one state object and returns nothing.
 */
namespace TalvaFen
{
    internal delegate void TimerCallback(object state);
}
