/*
 * Never called at run time; each method's body reads and writes members of Android widgets and
 * .NET binding interfaces so the Xamarin linker keeps those members when it trims the assembly.
 * Code that reaches them only through reflection or data binding would otherwise fail after
 * linking. Self-assignments such as Text + "" exist only to touch both the getter and the setter.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Input;
using Android.Widget;
using Android.App;
using Android.Text;
using Android.Views;
using System.ComponentModel;

namespace PRIDALOR.Droid
{
    public class LinkerPleaseInclude
    {
        public void Include(Button button)
        {
            button.Click += (s, e) => button.Text = button.Text + "";
        }

        public void Include(CheckBox checkBox)
        {
            checkBox.CheckedChange += (sender, args) => checkBox.Checked = !checkBox.Checked;
        }

        public void Include(Switch @switch)
        {
            @switch.CheckedChange += (sender, args) => @switch.Checked = !@switch.Checked;
        }

        public void Include(View view)
        {
            view.Click += (s, e) => view.ContentDescription = view.ContentDescription + "";
        }
        public void Include(TextView text)
        {
            text.TextChanged += (sender, args) => text.Text = text.Text + "";
            text.Hint = text.Hint + "";
        }

        public void Include(CheckedTextView text)
        {
            text.TextChanged += (sender, args) => text.Text = text.Text + "";
            text.Hint = text.Hint + "";
        }
        public void Include(CompoundButton cb)
        {
            cb.CheckedChange += (sender, args) => cb.Checked = !cb.Checked;
        }
        public void Include(SeekBar sb)
        {
            // The += reads Progress and writes it back, which keeps both of its accessors.
            sb.ProgressChanged += (sender, args) => sb.Progress += 1;
        }
        public void Include(Activity act)
        {
            act.Title = act.Title + "";
        }
        public void Include(INotifyCollectionChanged changed)
        {
            // Formatting each property of the event args keeps all five of their getters.
            changed.CollectionChanged += (s, e) => { var test = string.Format("{0}{1}{2}{3}{4}", e.Action, e.NewItems, e.NewStartingIndex, e.OldItems, e.OldStartingIndex); };
        }
        public void Include(ICommand command)
        {
            // Touches the event, CanExecute and Execute, so all three members of ICommand survive
            // linking.
            command.CanExecuteChanged += (s, e) => {
                if (command.CanExecute(null)) { command.Execute(null); }
            };
        }

        public void Include(INotifyPropertyChanged changed)
        {
            changed.PropertyChanged += (object sender, PropertyChangedEventArgs e) => { var test = e.PropertyName; };
        }
    }
}
