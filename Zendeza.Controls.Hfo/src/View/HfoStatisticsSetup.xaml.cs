/*
 * Shows one checkbox per HfoStatisticAnalysisType value and keeps the bound setting's
 * ProcessingList matching which boxes are checked. The setting comes in through a two-way
 * dependency property. When the control loads, the boxes are built from the enum with labels
 * localized by the EegCommon resource manager. Each box is pre-checked from the current list. The
 * check and uncheck handlers then edit that same list directly, using the value stored in each
 * box's Tag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;
using Zendeza.Services.Settings.Objects;

namespace Zendeza.Controls.Hfo.View
{
    /// <summary>
    /// Logica di interazione per HfoStatisticsSetup.xaml
    /// </summary>
    public partial class HfoStatisticsSetup: UserControl
    {
        #region [] Dependency Properties

            #region [] SharedSettings

            /// <summary>
            /// Bindings write back without an explicit Mode, and the default value is null.
            /// </summary>
            public static readonly DependencyProperty HfoStatisticsSettingProperty = DependencyProperty.Register(
                "HfoStatisticsSetting", typeof (EegHfoStatisticsSetting), typeof (HfoStatisticsSetup), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

            [Category("Custom")]
            public EegHfoStatisticsSetting HfoStatisticsSetting
            {
                get { return (EegHfoStatisticsSetting)GetValue(HfoStatisticsSettingProperty); }
                set { SetValue(HfoStatisticsSettingProperty, value); }
            }
            #endregion

        #endregion

        public HfoStatisticsSetup()
        {
            InitializeComponent();
            this.Loaded += HfoStatisticsSetup_Loaded;
        }

        /// <summary>
        /// The panel is filled only here, so a setting or list that is null at load leaves it
        /// empty, and assigning one later does not rebuild it.
        /// </summary>
        private void HfoStatisticsSetup_Loaded(object sender, RoutedEventArgs e)
        {
            if (HfoStatisticsSetting != null && HfoStatisticsSetting.ProcessingList != null)
            {
                var resourceManager = ResourceHelper.GetResourceManagerFromAssemblyName(
                    "Zendeza.Infrastructure.EegCommon");

                var type = typeof(HfoStatisticAnalysisType);
                
                foreach (HfoStatisticAnalysisType val in Enum.GetValues(type))
                {
                    // IsChecked is set before the handlers are attached, so the initial state does
                    // not add values to the list a second time.
                    var ctrl =
                        new CheckBox
                        {
                            Content = resourceManager.GetEnumString(type.Name, val.ToString()),
                            Tag = val,
                            Margin = new Thickness(3),
                            IsChecked = HfoStatisticsSetting.ProcessingList.Contains(val),
                        };
                    
                    panelChecks.Children.Add(ctrl);

                    ctrl.Checked += itemChecked;
                    ctrl.Unchecked += itemUnchecked;
                }
            }
        }

        private void itemChecked(object sender, RoutedEventArgs e)
        {
            var ctrl = sender as Control;
            // The Tag holds the enum value assigned when the checkbox was built.
            HfoStatisticsSetting.ProcessingList.Add((HfoStatisticAnalysisType)ctrl.Tag);
        }

        private void itemUnchecked(object sender, RoutedEventArgs e)
        {
            var ctrl = sender as Control;
            // This removes the first matching entry from the list.
            HfoStatisticsSetting.ProcessingList.Remove((HfoStatisticAnalysisType)ctrl.Tag);
        }
    }
}
