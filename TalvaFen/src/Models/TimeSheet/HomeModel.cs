/*
 * Nests Item, a plain holder for an icon, page Type, page name and label, with no behaviour.
 */
using System;
using Xamarin.Forms;
using CommonUI.ViewModels;

namespace TalvaFen.Models.TimeSheet
{
    public class HomeModel
    {
        public class Item
        {
            public string Icon { get; set; }
            public System.Type PageType { get; set; }
            public string PageName { get; set; }
            public string PageLabel { get; set; }
        }
    }
}
