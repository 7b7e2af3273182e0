/*
 * Two delegates that each take a single state object; one is internal and one is public.
 */
namespace CommonUI
{
    internal delegate void TimerCallback(object state);
    public delegate void TimerCallback2(object state);
}
