using System.Windows.Forms;

namespace Driver_Lib
{
    public class Driver_List_View : ListView  // Derive for ListView form System.Windows.Forms
    {
        public Driver_List_View()
        {
        }
    }
}
