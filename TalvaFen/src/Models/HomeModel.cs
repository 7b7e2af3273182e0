/*
 * Groups two plain data classes: Profiles, holding an employee's identity, PIN and a
 * current-period flag, and MenuItem, holding a menu entry's icon, label, page Type, view number,
 * device template and attached function key object.
 */
using System;
using Xamarin.Forms;
using CommonUI.ViewModels;

namespace TalvaFen.Models
{
    public class HomeModel
    {
        public class Profiles
        {
            public string EmployeeId { get; set; }
            public string EmployeeFullName { get; set; }
            public string PinNumber { get; set; }
            private Boolean _CurrentPeriod;
            public Boolean CurrentPeriod 
            {
                get { return _CurrentPeriod; }
                set { _CurrentPeriod = value; }
            }
        }

        public class MenuItem
        {
            public string Icon { get; set; }
            public System.Type PageType { get; set; }
            public string PageLabel { get; set; }
            public string DeviceTemplate { get; set; }
            public int PageView { get; set; }

            public FenteRio.Data.Models.Base.FunctionKeyModel.FunctionKey FunctionKeyObject { get; set; }

            /// <summary>
            /// A plain flag with no change notification; bindings see only the value present when
            /// they read it.
            /// </summary>
            public bool IsEnabled { get; set; }
        }
    }
}
