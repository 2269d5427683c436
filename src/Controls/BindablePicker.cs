/*
 * Extends the Xamarin.Forms Picker so it can be bound to a list of objects rather than plain
 * strings. Setting ItemsSource rebuilds the shown Items from each object's DisplayMember property,
 * or from ToString, then re-applies the earlier SelectedValue so the selection carries over to the
 * new list. A pick by the user flows from SelectedIndexChanged to SelectedItem and then to
 * SelectedValue. A SelectedValue set from outside is looked up through ValueMember to move
 * SelectedIndex. DisplayMember and ValueMember should be set before ItemsSource, because the items
 * are read only when ItemsSource changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace CastNet2App.Controls
{
    public class BindablePicker : Picker
    {
        public BindablePicker()
        {
            // Subscribed for the control's lifetime, so every index change, whether from the user
            // or from OnSelectedValueChanged, is pushed into SelectedItem.
            this.SelectedIndexChanged += OnSelectedIndexChanged;
        }

        public string DisplayMember { get; set; }

        public string ValueMember { get; set; }

        /// <summary>
        /// Typed as IList because OnSelectedIndexChanged indexes into it by SelectedIndex.
        /// </summary>
        public static BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IList), typeof(BindablePicker), null, propertyChanged: OnItemsSourceChanged);
        public IList ItemsSource
        {
            get { return (IList)base.GetValue(ItemsSourceProperty); }
            set { base.SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Two-way by default so the bound view model receives the object the user picked.
        /// </summary>
        public static BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(object), typeof(BindablePicker), null, defaultBindingMode: BindingMode.TwoWay);

        public object SelectedItem { get { return base.GetValue(SelectedItemProperty); }
            set
            {
                base.SetValue(SelectedItemProperty, value);
                // With no ValueMember the whole item is the value. Otherwise the value is read by
                // reflection from the property whose name matches ValueMember ignoring case, so
                // "id" matches a property Id. If no property matches, SelectedValue keeps its old
                // value.
                if(value!=null)
                {
                    if(string.IsNullOrEmpty(this.ValueMember))
                    {
                        this.SelectedValue = value;
                    }
                    else
                    {
                        var prop = value.GetType().GetRuntimeProperties().FirstOrDefault(p => string.Equals(p.Name, ValueMember, StringComparison.OrdinalIgnoreCase));
                        if(prop!=null)
                        {
                            this.SelectedValue = prop.GetValue(value);
                        }
                    }
                }
                else
                {
                    this.SelectedValue = null;
                }
                    
            }
        }

        public static BindableProperty SelectedValueProperty = BindableProperty.Create("SelectedValue", typeof(object), typeof(BindablePicker), null, propertyChanged: OnSelectedValueChanged);
        public object SelectedValue
        {
            get { return base.GetValue(SelectedValueProperty); }
            set { base.SetValue(SelectedValueProperty, value); }
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var picker = bindable as BindablePicker;
            if (picker != null)
            {
                // Saved before Items.Clear, because clearing may change the selection and reset
                // SelectedValue.
                var oldSelectdValue = picker.SelectedValue;
                picker.Items.Clear();
                if (newvalue == null)
                {
                    return;
                }
                foreach (var item in picker.ItemsSource)
                {
                    if (string.IsNullOrEmpty(picker.DisplayMember))
                    {
                        picker.Items.Add(item.ToString());
                    }
                    else
                    {
                        var prop = item.GetType().GetRuntimeProperties().FirstOrDefault(p => string.Equals(p.Name, picker.DisplayMember, StringComparison.OrdinalIgnoreCase));
                        if (prop != null)
                        {
                            picker.Items.Add(prop.GetValue(item).ToString());
                        }
                    }
                }
                // A BindableProperty raises its changed callback only when the value differs.
                // Setting null first makes the next line fire OnSelectedValueChanged even when the
                // saved value is unchanged, so that value is found again in the new list.
                picker.SelectedValue = null;
                picker.SelectedValue = oldSelectdValue;
            }
        }

        private static void OnSelectedValueChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var picker = bindable as BindablePicker;
            if (picker != null && picker.ItemsSource != null)
            {
                var i = 0;
                foreach (var item in picker.ItemsSource)
                {
                    if (!string.IsNullOrEmpty(picker.ValueMember))
                    {
                        var prop = item.GetType().GetRuntimeProperties().FirstOrDefault(p => string.Equals(p.Name, picker.ValueMember, StringComparison.OrdinalIgnoreCase));
                        if (prop != null)
                        {
                            // Compared with Equals, so boxed values match by value: an item value
                            // of 5 matches a SelectedValue of 5. The loop stops at the first
                            // match.
                            if (prop.GetValue(item).Equals(picker.SelectedValue))
                            {
                                picker.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                    i++;
                }
            }
        }

        private void OnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            // An index of -1, meaning nothing is selected, or an index past the end gives a null
            // SelectedItem.
            if (this.SelectedIndex < 0 || this.SelectedIndex > this.Items.Count - 1)
            {
                SelectedItem = null;
            }
            else
            {
                SelectedItem = ItemsSource[this.SelectedIndex];
            }
        }

        public static BindableProperty TextAlignmentProperty = BindableProperty.Create("TextAlignment", typeof(LayoutAlignment), typeof(BindablePicker), LayoutAlignment.Start);
        public LayoutAlignment TextAlignment { get { return  (LayoutAlignment)base.GetValue(TextAlignmentProperty); }
            set { base.SetValue(TextAlignmentProperty, value); }
        }
    }

}
