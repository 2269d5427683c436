/*
 * Lays out a bindable list of device models as a two-column grid of RootDeviceItemView cells and
 * ends it with one extra "add device" cell. The grid is rebuilt from scratch whenever ItemsSource
 * or the binding context changes, and each rebuild replaces DevView's content. Each item is
 * attached to its cell through Caliburn.Micro's Bind.SetModel, and Screen items get this view's
 * binding context as their parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;
using CastNet2App.WebApi;
using Xamarin.Forms;

namespace CastNet2App.Views.Manufacturer
{
    public partial class RootDeviceItemView : ContentView
    {
        public RootDeviceItemView()
        {
            InitializeComponent();
        }
    }
    public partial class RootDeviceView : ContentView
    {
        /// <summary>
        /// The static change callback forwards to the instance rebuild method.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof(IEnumerable<Object>), typeof(RootDeviceView),
                propertyChanged: OnItemsSourceChanged);

        public IEnumerable<object> ItemsSource
        {
            get { return (IEnumerable<object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public RootDeviceView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            // Rebuilding here lets Screen items take the new BindingContext as their parent.
            OnItemsSourceChanged();
            base.OnBindingContextChanged();
        }
        private static void OnItemsSourceChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            (bindable as RootDeviceView)?.OnItemsSourceChanged();
        }

        internal void OnItemsSourceChanged()
        {
            if (ItemsSource != null)
            {

                // Rows are needed for the items plus the add cell, spread over two columns and
                // rounded up. For example, 3 items make 4 cells and (3+2)/2 = 2 rows, 4 items give
                // 3 rows, and an empty list gives 1 row.
                int n = (ItemsSource.Count() + 2) / 2;
                Grid InnerGrid = new Grid();
                InnerGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });// 1 column
                InnerGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });// 2 column
                for (int i = 0; i < n; i++)
                {
                    InnerGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });// 1 row
                }
                // Children are added as (column, row).
                int row = 0;
                int column = 0;

                foreach (object item in ItemsSource)
                {
                    // Row and column are also passed to AddDeviceItem so it can pick the margins
                    // for that column.
                    InnerGrid.Children.Add(AddDeviceItem(item, row, column), column, row);
                    column++;
                    //如果添加完第二列，则新增一行
                    if (column == 2)
                    {
                        row++;
                        column = 0;
                    }
                }


                // After the loop, row and column point at the next free cell, so the add cell
                // follows the last item. With 3 items it lands at row 1, column 1.
                var addEmptyDevice = new RootDeviceViewItemModel { IsEmptyDevice = true, EquipmentName = "添加设备" };
                InnerGrid.Children.Add(AddDeviceItem(addEmptyDevice, row, column), column, row);

                // When ItemsSource is null, this is never reached and the previous grid stays.
                DevView.Content = InnerGrid;
            }
        }
        RootDeviceItemView AddDeviceItem(object item, int row, int column)
        {
            var DeviceItemView = new RootDeviceItemView();
            // The outer edge gets 10 and the inner edge gets 5, so the two columns meet with a
            // 10-unit gap that matches the outer margins.
            if (column == 0)
            {
                DeviceItemView.Margin = new Thickness(10, 10, 5, 10);
            }
            else
            {
                DeviceItemView.Margin = new Thickness(5, 10, 10, 10);
            }
            if (item is Screen)
            {
                (item as Screen).Parent = BindingContext;
            }
            // Sets the item as the cell's model so that Caliburn.Micro binds the item to the cell.
            Bind.SetModel(DeviceItemView, item);
            return DeviceItemView;

        }
    }
}
