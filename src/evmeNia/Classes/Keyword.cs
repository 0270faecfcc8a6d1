/*
 * Holds one keyword record as four string fields behind read-write properties; the parameterless
 * constructor leaves every field null until a caller sets it.
 */
using System.Web;

namespace evmeNia.Classes
{
    public class Keyword
    {
        private string _ID;
        private string _Group;
        private string _Value;
        private string _LastUpdate;

        public string ID { get => _ID; set => _ID = value; }
        public string Group { get => _Group; set => _Group = value; }
        public string Value { get => _Value; set => _Value = value; }
        public string LastUpdate { get => _LastUpdate; set => _LastUpdate = value; }
        public Keyword()
        {
        }
    }
}
