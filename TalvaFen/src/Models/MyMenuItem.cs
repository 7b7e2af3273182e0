/*
 * Stores an identifier, display name and icon path for a menu entry in fields behind plain
 * properties; the class does not implement change notification.
 */
using Xamarin.Forms;
using CommonUI.ViewModels;
using System.ComponentModel;

namespace TalvaFen.Models
{
    public class MyMenuItem
    {
        public MyMenuItem() { }

        private int _id;
        private string _displayname;
        private string _iconpath;

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }
        public string DisplayName
        {
            get { return _displayname; }
            set { _displayname = value; }
        }
        public string IconPath
        {
            get { return _iconpath; }
            set { _iconpath = value; }
        }

    }
}
