/*
 * A plain pair of name and value strings with no behaviour.
 */
namespace BraveNix.Migrations
{
    class version
    {
        public string name { get; set; }
        public string value { get; set; }
    }
}
