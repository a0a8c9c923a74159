/*
 * Shows a product's customs entries through the Datas dependency property, bound to an
 * ObservableCollection of OrderProduct so that removals update the display. The delete handler
 * removes the row carried in the clicked button's Tag after confirmation, but refuses to remove
 * the last remaining entry.
 */
using JSON.GTA.ControlLibrary;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace JSON.GTA.Logistics.YLD
{
    /// <summary>
    /// CustomsInfo.xaml 的交互逻辑
    /// </summary>
    public partial class CustomsInfo : UserControl
    {
        /// <summary>
        /// Registered with a null default, so the control has no rows until a collection is bound.
        /// </summary>
        public static readonly DependencyProperty DatasProperty = DependencyProperty.Register("Datas", typeof(ObservableCollection<OrderProduct>), typeof(CustomsInfo),new PropertyMetadata(null));
        public CustomsInfo()
        {
            InitializeComponent();
        }
        public ObservableCollection<OrderProduct> Datas
        {
            get { return (ObservableCollection<OrderProduct>)GetValue(DatasProperty); }
            set { SetValue(DatasProperty, value); }
        }

        private void DeleteItem_Click(object sender, RoutedEventArgs e)
        {

            var item = (ImageButton)sender;
            var datas = Datas;
            if (datas != null)
            {
                // When a single entry is left, deletion is refused with a message instead of a
                // prompt; a null collection is ignored.
                if (datas.Count > 1)
                {
                    if (MessageBoxHelper.Confirm(Properties.Resources.ConfirmTheRemovalTheCurrentCustomsProducts))
                    {
                        var tag = item.Tag as OrderProduct;
                        datas.Remove(tag);
                    }
                }
                else
                {
                    MessageBoxHelper.ShowMessage(Properties.Resources.ProductContainsAtLeastOneCustoms);
                }
            }
        }
    }
}
