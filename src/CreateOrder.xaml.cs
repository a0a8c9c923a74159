/*
 * Hosts a dialog for editing and submitting a batch of YLDOrder items built from LogisticsOrder2
 * data, with the ViewModels instance serving as both data context and submit logic. Per-row
 * buttons carry their YLDOrder in Tag. Bulk menu items carry an operation name in Tag, which
 * Converter turns into a prompt title and Calc applies to every product's weight, declared amount
 * or piece count. Submissions run through ThreadProxy and report back to DefaultCallback, which
 * may prune submitted orders. The dialog closes with a true result once the order list becomes
 * empty.
 */
using JSON.GTA.API.Contract;
using JSON.GTA.ControlLibrary;
using JSON.GTA.Logistics;
using JSON.GTA.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace JSON.GTA.Logistics.YLD
{
    /// <summary>
    /// CreateOrder.xaml 的交互逻辑
    /// </summary>
    public partial class CreateOrder : BaseWindow
    {
        /// <summary>
        /// Set once in the constructor and used by every handler; its Orders collection is the list
        /// being edited and submitted.
        /// </summary>
        private ViewModels _viewModels;
        public CreateOrder(ReadOnlyCollection<LogisticsOrder2> datas, ShopType type)
        {
            InitializeComponent();
            DataContext = _viewModels = new ViewModels(this, datas, type);
          }
        /// <summary>
        /// Returns true only when the window closes with DialogResult true, which this class sets
        /// when the order list is emptied; Exit or closing the frame gives false. When called off
        /// the UI thread, it calls itself again synchronously through the dispatcher and returns
        /// that result.
        /// </summary>
        internal static bool ShowDialog(ReadOnlyCollection<LogisticsOrder2> datas, ShopType type)
        {
            if (Application.Current.IsUIThread())
            {
                var result = new CreateOrder(datas, type).ShowDialog();
                // ShowDialog returns bool?, so null and false both map to false and the remaining
                // branches only ever see true.
                if (result != true)
                    return false;
                else if (result.HasValue)
                    return result.Value;
                return false;
            }
            else
                return (bool)Application.Current.Dispatcher.Invoke(new Func<ReadOnlyCollection<LogisticsOrder2>, ShopType, bool>(ShowDialog), datas, type);
        }

        private void SubmitSingle_Click(object sender, RoutedEventArgs e)
        {
            // Submission needs stored credentials; ValidationLogin may open the login window
            // first, and a cancelled login stops here before the confirm prompt.
            if (Helper.ValidationLogin() && MessageBoxHelper.Confirm(Confirms.SubmitCurrentItem))
            {
                YLDOrder current = (YLDOrder)(((Button)sender).Tag);
                // Runs the single-order Submit overload through ThreadProxy; its bool result
                // reaches DefaultCallback.
                ThreadProxy.Execute(new Func<YLDOrder, bool>(_viewModels.Submit), current, this.DefaultCallback);
            }
        }

        /// <summary>
        /// Shared by single and bulk submission: only a true Submit result goes on to offer removal
        /// of submitted orders, and false leaves the list untouched.
        /// </summary>
        private void DefaultCallback(ThreadProxyCallbackResult obj)
        {
            if ((bool)obj.Result)
            {
                RemoveSubmit();
            }
        }

        private void RemoveSubmit()
        {
            if (MessageBoxHelper.Confirm(Confirms.RemoveSubmitted))
            {
                // ToArray takes a snapshot of the matches first, because removing from Orders
                // while enumerating the live query would throw InvalidOperationException.
                foreach (var item in _viewModels.Orders.Where(o => o.IsSubmitted).ToArray())
                {
                    _viewModels.Orders.Remove(item);
                }

                // Setting DialogResult closes the modal window and makes ShowDialog return true;
                // if any unsubmitted orders remain, the window stays open.
                if (_viewModels.Orders.Count == 0)
                {
                    this.DialogResult = true;
                }
            }
        }

        private void ResetSingle_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBoxHelper.Confirm(Confirms.ResetCurrentItem))
            {
                YLDOrder current = (YLDOrder)(((Button)sender).Tag);
                current.reset();
            }
        }

        private void RemoveSingle_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBoxHelper.Confirm(Confirms.RemoveCurrentItem))
            {
                YLDOrder current = (YLDOrder)(((Button)sender).Tag);
                _viewModels.Orders.Remove(current);
                // Removing the last row ends the dialog as a success, the same way RemoveSubmit
                // does.
                if (_viewModels.Orders.Count == 0)
                {
                    this.DialogResult = true;
                }
            }
        }

        private void SetAccount_Click(object sender, RoutedEventArgs e)
        {
            // Opens the login dialog so the stored account can be changed; its result is ignored
            // here.
            LoginWindow.ShowWindow();
        }

        private void MappingWays_Click(object sender, RoutedEventArgs e)
        {
            _viewModels.MappingWays();
        }

        private void ResetAll_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBoxHelper.Confirm(Confirms.ResetAllItems))
            {
                foreach (var item in _viewModels.Orders)
                {
                    item.reset();
                }
            }
        }

        private void SubmitAll_Click(object sender, RoutedEventArgs e)
        {
            // Passes the background submit an array snapshot of Orders rather than the bound
            // collection itself.
            if (Helper.ValidationLogin() && MessageBoxHelper.Confirm(Confirms.SubmitAllItems))
                ThreadProxy.Execute(new Func<YLDOrder[], bool>(_viewModels.Submit), _viewModels.Orders.ToArray(), this.DefaultCallback);
        }
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void WeightSetAs_Click(object sender, RoutedEventArgs e)
        {
            // Tag names the operation; Converter and Calc recognise Add, Subtract, Multiply,
            // Divide and Replace.
            var tag = (e.OriginalSource as MenuItem).Tag as string;
            double value = 0D;
            // value starts at 0 and is changed only if the user confirms; every product in every
            // order then gets the same operation, e.g. Multiply by 1.5 turns a weight of 2.4 into
            // 3.6.
            if (InputDialog.ShowInputDialog(string.Format(Properties.Resources.DeclareWeightTitleFormat, Converter(tag)), ref value))
            {
                foreach (var item in _viewModels.Orders)
                {
                    foreach (var product in item.ContainProduct)
                    {
                        product.Weight = Calc(product.Weight, value, tag, 2);
                    }
                }
            }
        }


        /// <summary>
        /// Maps an operation tag to its localized title for the prompt; an unrecognised tag gives
        /// null, which string.Format renders as an empty string.
        /// </summary>
        private string Converter(string type)
        {
            switch (type)
            {
                case "Add":
                    return Properties.Resources.AddTitle;
                case "Subtract":
                    return Properties.Resources.SubtractTitle;
                case "Multiply":
                    return Properties.Resources.MultiplyTitle;
                case "Divide":
                    return Properties.Resources.DivideTitle;
                case "Replace":
                    return Properties.Resources.ReplaceTitle;
            }
            return null;
        }

        /// <summary>
        /// Applies one bulk operation to a decimal field and rounds to digits places with
        /// Math.Round's default midpoint-to-even rule. For example, Multiply 1.234 by 3 gives
        /// 3.702, which is stored as 3.7. An unknown tag returns source unchanged.
        /// </summary>
        private double Calc(double source, double value, string type, int digits = 2)
        {

            switch (type)
            {
                case "Add":
                    return Math.Round(source + value, digits);
                case "Subtract":
                    return Math.Round(source - value, digits);
                case "Multiply":
                    return Math.Round(source * value, digits);
                case "Divide":
                    try
                    {
                        // Double division by zero gives infinity or NaN instead of throwing, so a
                        // zero divisor is checked here and the old value is kept.
                        if (value == 0D)
                            return source;
                        return Math.Round(source / value, digits);
                    }
                    catch
                    {
                        return source;
                    }
                case "Replace":
                    // Replace ignores the old value and skips rounding, so the entered number is
                    // stored as typed.
                    return value;
                default:
                    return source;
            }
        }

        /// <summary>
        /// Integer version used for piece counts: there is no rounding, and Divide truncates toward
        /// zero, e.g. 7 divided by 2 gives 3.
        /// </summary>
        private int Calc(int source, int value, string type)
        {
            switch (type)
            {
                case "Add":
                    return source + value;
                case "Subtract":
                    return source - value;
                case "Multiply":
                    return source * value;
                case "Divide":
                    try
                    {
                        // A zero divisor raises DivideByZeroException, and the catch turns that
                        // into leaving the count unchanged.
                        return source / value;
                    }
                    catch
                    {
                        return source;
                    }
                case "Replace":
                    return value;
                default:
                    return source;
            }
        }

        private void DeclarePriceSetAs_Click(object sender, RoutedEventArgs e)
        {
            var tag = (e.OriginalSource as MenuItem).Tag as string;
            double value = 0D;
            if (InputDialog.ShowInputDialog(string.Format(Properties.Resources.DeclarePriceTitleFormat, Converter(tag)), ref value))
            {
                foreach (var item in _viewModels.Orders)
                {
                    foreach (var product in item.ContainProduct)
                    {
                        // Amount is the declared price; it gets the same operation and two-decimal
                        // rounding as weight.
                        product.Amount = Calc(product.Amount, value, tag, 2);
                    }
                }
            }
        }

        private void DeclareNameSetAs_Click(object sender, RoutedEventArgs e)
        {
            // Replace overwrites every product name with the entered text; any other tag opens
            // find-and-replace instead.
            if ((e.OriginalSource as MenuItem).Tag.ToString() == "Replace")
            {
                string value = string.Empty;
                if (InputDialog.ShowInputDialog(Properties.Resources.DeclareEnNameSetAsTitle, ref value))
                {
                    foreach (var item in _viewModels.Orders)
                    {
                        foreach (var product in item.ContainProduct)
                        {
                            product.Name = value;
                        }
                    }
                }
            }
            else
            {
                FindAndReplace frDialog = new FindAndReplace();
                frDialog.Owner = this;
                // Executed is applied to each name only after the dialog is confirmed; a cancelled
                // dialog changes nothing.
                if (frDialog.ShowDialog() == true)
                {
                    foreach (var item in _viewModels.Orders)
                    {
                        foreach (var product in item.ContainProduct)
                        {
                            product.Name = frDialog.Executed(product.Name);
                        }
                    }
                }
                frDialog = null;
            }
        }

        private void DeclarePiecesSetAs_Click(object sender, RoutedEventArgs e)
        {
            var tag = (e.OriginalSource as MenuItem).Tag as string;
            int value = 0;
            if (InputDialog.ShowInputDialog(string.Format(Properties.Resources.DeclarePiecesTitleFormat, Converter(tag)), ref value))
            {
                foreach (var item in _viewModels.Orders)
                {
                    foreach (var product in item.ContainProduct)
                    {
                        var count = Calc(product.Count, value, tag);
                        // Piece counts are kept at a minimum of 1, so a result of zero or below,
                        // e.g. 3 minus 5 giving -2, is stored as 1.
                        if (count < 1)
                        {
                            product.Count = 1;
                        }
                        else
                            product.Count = count;
                    }
                }
            }
        }
    }
}
