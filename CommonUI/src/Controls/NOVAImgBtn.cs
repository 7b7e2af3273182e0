/*
 * Gives a plain rectangular Image the same tap behaviour as NOVAImageCircle: a tap scales the
 * image down and back, then executes Command with CommandParameter. Setup happens in the
 * constructor through Initialize, which wires a TapGestureRecognizer to the command returned by
 * TransitionCommand.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace CommonUI.Controls
{
    public class NOVAImgBtn : Image
    {
        /// <summary>
        /// Null by default. With no command bound, the image still animates on tap but does nothing
        /// else.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create<NOVAImgBtn, ICommand>(p => p.Command, null, BindingMode.OneWay, null, null, null, null, null);
        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(NOVAImgBtn.CommandProperty);
            }
            set
            {
                SetValue(NOVAImgBtn.CommandProperty, value);
            }
        }

        /// <summary>
        /// Passed unchanged to Command.Execute; it is null unless bound or set.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create<NOVAImgBtn, object>(p => p.CommandParameter, null, BindingMode.OneWay, null, null, null, null, null);
        public object CommandParameter
        {
            get
            {
                return this.GetValue(NOVAImgBtn.CommandParameterProperty);
            }
            set
            {
                this.SetValue(NOVAImgBtn.CommandParameterProperty, value);
            }
        }

        /// <summary>
        /// Timing is 50 ms down to scale 0.8, a 100 ms pause, then 50 ms back to 1.0, followed by
        /// Execute. The anchor at 0.48 centres the shrink slightly up and left of the middle.
        /// Because Command is read only after the awaits, a command swapped during the animation is
        /// the one that runs.
        /// </summary>
        private ICommand TransitionCommand
        {
            get
            {
                return new Xamarin.Forms.Command(async () =>
                {
                    this.AnchorX = 0.48;
                    this.AnchorY = 0.48;
                    await this.ScaleTo(0.8, 50U, Easing.Linear);
                    await Task.Delay(100);
                    await this.ScaleTo(1.0, 50U, Easing.Linear);
                    if (this.Command == null)
                        return;
                    this.Command.Execute(this.CommandParameter);
                });
            }
        }

        public NOVAImgBtn()
        {
            this.Initialize();
        }

        /// <summary>
        /// Adds a recognizer rather than replacing one, so a second call doubles the response to
        /// each tap.
        /// </summary>
        public void Initialize()
        {
            this.GestureRecognizers.Add(new Xamarin.Forms.TapGestureRecognizer()
            {
                Command = this.TransitionCommand
            });
        }
    }
}
