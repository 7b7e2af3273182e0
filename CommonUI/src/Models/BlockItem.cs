/*
 * Holds a title and a body string, with no behavior.
 */
namespace CommonUI.Models
{
    public class BlockItem
    {
        public string Title { get; set; }
        public string Body { get; set; }
    }
}
