using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;

namespace GarsaTia.View.Controls
{
    class DropDownButton : ToggleButton
    {
        /// <summary>
        /// With the button itself as source, IsChecked follows DropDown.IsOpen, so the button stays
        /// pressed while the menu is open and releases when it closes.
        /// </summary>
        public DropDownButton()
        {
            //bind the ToggleButton.IsChecked property to the drop-down's IsOpen property          
            Binding binding = new Binding("DropDown.IsOpen");
            binding.Source = this;
            this.SetBinding(ToggleButton.IsCheckedProperty, binding);
        }

        //make a DependencyProperty, so that we can use animations and bindings with it
        public static readonly DependencyProperty DropDownProperty = DependencyProperty.Register(
              "DropDown",
              typeof(ContextMenu),
              typeof(DropDownButton),
              new UIPropertyMetadata(null));

        //simple property wrapper would be sufficient, but just in case we want to 
        //do something in the future use DependencyProperty as backing store...         
        public ContextMenu DropDown
        {
            get { return (ContextMenu)GetValue(DropDownProperty); }
            set { SetValue(DropDownProperty, value); }
        }

        //whenever the user clicks on the toggle button, show the drop-down
        protected override void OnClick()
        {
            // The base click toggles IsChecked first; opening the menu then sets it back through
            // the binding.
            base.OnClick();

            // Without a DropDown, a click only toggles the button.
            if (DropDown != null)
            {
                // Anchors the menu directly below the button.
                DropDown.PlacementTarget = this;
                DropDown.Placement = PlacementMode.Bottom;

                DropDown.IsOpen = true;
            }
        }
    }
}
