/*
 * Pairs a template name with its list of MyMenuItem entries, and describes a menu entry by icon,
 * page Type, page name, label and device template; both classes only carry data.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using CommonUI.ViewModels;

namespace TalvaFen.Models
{
    public class Templates
    {
        public class Template
        {
            public string TemplateName { get; set; }
            public List<MyMenuItem> Menu { get; set; }
        }

        public class Menus
        {
            public string Icon { get; set; }
            public System.Type PageType { get; set; }
            public string PageName { get; set; }
            public string PageLabel { get; set; }
            public string DeviceTemplate { get; set; }
        }
    }
}
