/*
 * Connects the YLD logistics screens to the ILogistics2 contract: CreateOrders opens the
 * order-creation dialog, and GetPrintLabels collects the package codes and opens the label window
 * for them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using JSON.GTA.API.Contract;

namespace JSON.GTA.Logistics.YLD
{
    class YLDLogistics: ILogistics2, IDisposable
    {
        public LogisticsCompany Company
        {
            get { return LogisticsCompany.YLD; }
        }

        public bool CreateOrders(System.Collections.ObjectModel.ReadOnlyCollection<LogisticsOrder2> datas, API.Contract.ShopType type)
        {
            return CreateOrder.ShowDialog(datas,type);          
        }

         /// <summary>
        /// 获取物流标签。
        /// </summary>
        /// <param name="packageList">要获取物流标签的包裹列表。</param>
        /// <param name="type">商店分类。</param>
        /// <returns>生成成功返回 true，否则返回 false。</returns>
        public bool GetPrintLabels(LogisticsPackage[] packageList, ShopType type)
        {
            // A failed login check or an empty package list returns false without opening a
            // window.
            if (Helper.ValidationLogin())                            
            {
                List<string> codeList = new List<string>();
                foreach (var item in packageList)
                {
                    // Codes are collected in package order and passed on as they are, duplicates
                    // included.
                    codeList.Add(item.PackageCode);
                }
                if (codeList.Count >= 1)
                {
                    PrintLabels label = new PrintLabels(codeList.ToArray());
                    bool? result = label.ShowDialog();
                    // Only a true dialog result counts as success; false or null returns false.
                    if (result != true)
                        return false;
                    return result.HasValue;
                }
            }           
              
            return false;
        }          
        public void Dispose()
        {
          
        }
    }
}
