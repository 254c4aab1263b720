/*
 * Android renderer for CustomPicker that replaces the default picker with a number-wheel dialog.
 * When an element is attached, it creates a native text box that cannot be typed into, tags it
 * with this renderer, and wires up a shared click listener; a tap reaches OnClick through that
 * tag. OnClick builds a NumberPicker from the element's items inside an AlertDialog and marks the
 * element as focused while the dialog is open. Done writes the chosen index back and shows that
 * item's text. Cancel, Done and any other dismissal clear the focused state.
 */
using PRIDALOR.CustomControls;
using AndroidX.AppCompat.App;
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using PRIDALOR.Droid.CustomRenderers;
using Java.Lang;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Context = Android.Content.Context;
using Android.Runtime;

[assembly: ExportRenderer(typeof(CustomPicker), typeof(CustomPickerRenderer))]
namespace PRIDALOR.Droid.CustomRenderers
{
    public class CustomPickerRenderer : PickerRenderer
    {
        /// <summary>
        /// The dialog currently shown, or null once a button has closed it.
        /// </summary>
        AlertDialog _dialog;
        /// <summary>
        /// The element cast to CustomPicker, so OnClick can read its button texts.
        /// </summary>
        CustomPicker customPicker;
        IElementController ElementController => Element;

        public CustomPickerRenderer(Context context) : base(context)
        {
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            if (e.NewElement == null)
            {
                return;
            }
            customPicker = e.NewElement as CustomPicker;
             // The native control is created only once; later element changes keep the existing
             // text box.
             if (e.NewElement != null && Control == null)
            {
                var editText = CreateNativeControl();

                // The tag lets the shared static listener find the renderer that owns this view.
                editText.Tag = this;
                editText.SetOnClickListener(CustomPickerListener.Instance);
                // InputTypes.Null stops the soft keyboard from opening, so a tap only opens the
                // dialog.
                editText.InputType = Android.Text.InputTypes.Null;

                SetNativeControl(editText);
            }

            base.OnElementChanged(e);
        }

        public void OnClick()
        {
            var model = Element;

            var picker = new NumberPicker(Context);

            // With no items the wheel is left unconfigured, and the dialog opens with an empty
            // picker.
            if (model.Items != null && model.Items.Any())
            {
                // Example: three items give a range of 0 to 2, with those three strings displayed.
                picker.MaxValue = model.Items.Count - 1;
                picker.MinValue = 0;
                picker.SetDisplayedValues(model.Items.ToArray());
                picker.WrapSelectorWheel = false;

                picker.DescendantFocusability = DescendantFocusability.BlockDescendants;
                picker.Value = model.SelectedIndex;
            }

            var layout = new LinearLayout(Context) { Orientation = Android.Widget.Orientation.Vertical };
            layout.AddView(picker);
            ElementController.SetValueFromRenderer(Xamarin.Forms.VisualElement.IsFocusedPropertyKey, true);

            var builder = new AlertDialog.Builder(Context);

            builder.SetView(layout);
            builder.SetTitle(model.Title ?? "");

            builder.SetNegativeButton(customPicker.CancelButtonText ?? "Cancel", (s, a) =>
            {
                ElementController.SetValueFromRenderer(Xamarin.Forms.VisualElement.IsFocusedPropertyKey,false);
                _dialog = null;
            });

            builder.SetPositiveButton(customPicker.DoneButtonText ?? "OK", (s, a) =>
            {
                // The wheel's value becomes the element's SelectedIndex through the renderer path.
                // The text box is then refreshed from that index when it is valid.
                ElementController.SetValueFromRenderer(Xamarin.Forms.Picker.SelectedIndexProperty, picker.Value);
                if (Element != null)
                {
                    if (model.Items.Count > 0 && Element.SelectedIndex >= 0)
                        Control.Text = model.Items[Element.SelectedIndex];
                    ElementController.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
                }
                _dialog = null;
            });



            _dialog = builder.Create();
            // Dismissal by any route, including back or a tap outside, also clears focus.
            _dialog.DismissEvent += (sender, args) =>
            {
                ElementController?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            };
            _dialog?.Show();

        }
        class CustomPickerListener : Java.Lang.Object, Android.Views.View.IOnClickListener
        {
            public static readonly CustomPickerListener Instance =
                new CustomPickerListener();

            public void OnClick(Android.Views.View v)
            {
                  // Views not tagged with a CustomPickerRenderer are ignored.
                  if (!(v.Tag is CustomPickerRenderer parent))
                    return;

                parent.OnClick();
            }
        }

       
    }
}
