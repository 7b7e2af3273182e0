/*
 * Circular image that acts as a button: a tap plays a short shrink-and-restore animation and then
 * runs the bound Command with CommandParameter. The constructor calls Initialize, which attaches a
 * tap recognizer whose command comes from TransitionCommand, so the animation always finishes
 * before Command runs.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace CommonUI.Controls
{
    public class NOVAImageCircle : ImageCircle.Forms.Plugin.Abstractions.CircleImage
    {
        /// <summary>
        /// Bindable so Command can come from a view model. It defaults to null, and then a tap only
        /// animates.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create<NOVAImageCircle, ICommand>(p => p.Command, null, BindingMode.OneWay, null, null, null, null, null);
        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(NOVAImageCircle.CommandProperty);
            }
            set
            {
                SetValue(NOVAImageCircle.CommandProperty, value);
            }
        }

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create<NOVAImageCircle, object>(p => p.CommandParameter, null, BindingMode.OneWay, null, null, null, null, null);
        public object CommandParameter
        {
            get
            {
                return this.GetValue(NOVAImageCircle.CommandParameterProperty);
            }
            set
            {
                this.SetValue(NOVAImageCircle.CommandParameterProperty, value);
            }
        }

        /// <summary>
        /// Builds a new Command on every read. The async lambda shrinks the image to 80% over 50
        /// ms, holds for 100 ms and grows it back over 50 ms, so Command.Execute runs about 200 ms
        /// after the tap with whatever Command and CommandParameter hold at that moment. CanExecute
        /// is never consulted.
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

        public NOVAImageCircle()
        {
            this.Initialize();
        }

        /// <summary>
        /// Each call adds another tap recognizer, so calling this again after construction makes
        /// one tap run the animation and Command twice.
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
