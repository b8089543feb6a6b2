/*
 * Holds an item's integer key and name, settable through the properties or the two-argument
 * constructor; the parameterless constructor leaves the key 0 and the name null.
 */
using System.Web;

namespace Web.Alsaren
{
    public class ItemModel
    {
        private int pkId;

        public int PkId
        {
            get { return pkId; }
            set { pkId = value; }
        }
        
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public ItemModel(int pkId, string name)
        {
            this.pkId = pkId;
            this.name = name;   
        }

        public ItemModel()
        {
        }
    }
}
