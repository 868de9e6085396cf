/*
 * Exposes the panel's choices as dependency properties so a host can bind to them. Source lists of
 * lines, marker definitions and users flow in, and the selections, option flags and folder path
 * flow back out. The source lists use plain metadata and bind one way by default. Every property
 * the user changes is registered with BindsTwoWayByDefault, so a binding with no explicit Mode
 * still writes back. The class holds no logic of its own: all state lives in the dependency
 * property store, and the CLR wrappers only call GetValue and SetValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Zendeza.Controls.Hfo.View
{
    /// <summary>
    /// Logica di interazione per HfoStatisticsCalculation.xaml
    /// </summary>
    public partial class HfoStatisticsCalculation : UserControl
    {
        public HfoStatisticsCalculation()
        {
            // InitializeComponent loads the markup and must run before any element named in it is
            // touched. The dependency properties need no setup here, because their defaults come
            // from the static registrations.
            InitializeComponent();            
        }

        private void ListLines_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedLines = listLines.SelectedItems.OfType<Tuple<long, string>>().ToList();
        }

        private void ListUsers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedUsers = listUsers.SelectedItems.OfType<string>().ToList();
        }

        #region Public properties...

        /// <summary>
        /// Defaults to null, so bound consumers must handle the case where no lines are supplied.
        /// Change notification fires only when a different list instance is assigned. Adding to or
        /// removing from the current list in place raises nothing, so the host must assign a new
        /// list to refresh the panel.
        /// </summary>
        [Category("Custom")]
        public List<Tuple<long, string>> MontageLines
        {
            get { return (List<Tuple<long, string>>)GetValue(MontageLinesProperty); }
            set { SetValue(MontageLinesProperty, value); }
        }

        


        // Using a DependencyProperty as the backing store for MontageLines.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MontageLinesProperty =
            DependencyProperty.Register("MontageLines", typeof(List<Tuple<long, string>>), typeof(HfoStatisticsCalculation), new PropertyMetadata(null));

        /// <summary>
        /// Starts true while IsOptionSelectedLines starts false, so "all lines" is the initial
        /// choice. Nothing in this class keeps the two flags opposite; whatever sets them is what
        /// keeps that rule.
        /// </summary>
        [Category("Custom")]
        public bool IsOptionAllMontageLines
        {
            get { return (bool)GetValue(IsOptionAllMontageLinesProperty); }
            set { SetValue(IsOptionAllMontageLinesProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsOptionAllMontageLines...
        public static readonly DependencyProperty IsOptionAllMontageLinesProperty =
            DependencyProperty.Register("IsOptionAllMontageLines", typeof(bool), typeof(HfoStatisticsCalculation),
                new FrameworkPropertyMetadata(true,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        [Category("Custom")]
        public bool IsOptionSelectedLines
        {
            get { return (bool)GetValue(IsOptionSelectedLinesProperty); }
            set { SetValue(IsOptionSelectedLinesProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsOptionSelectedLines...
        public static readonly DependencyProperty IsOptionSelectedLinesProperty =
            DependencyProperty.Register("IsOptionSelectedLines", typeof(bool), typeof(HfoStatisticsCalculation),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));



        /// <summary>
        /// Two way by default, so a selection made in the panel is pushed back into the host's
        /// bound source. As with MontageLines, only a new list instance raises a change; in-place
        /// edits do not.
        /// </summary>
        [Category("Custom")]
        public List<Tuple<long, string>> SelectedLines
        {
            get { return (List<Tuple<long, string>>)GetValue(SelectedLinesProperty); }
            set { SetValue(SelectedLinesProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SelectedLines.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SelectedLinesProperty =
            DependencyProperty.Register("SelectedLines", typeof(List<Tuple<long, string>>), typeof(HfoStatisticsCalculation),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        [Category("Custom")]
        public List<Tuple<Guid, string>> AllLineIntervalMarkerDefinitions
        {
            get { return (List<Tuple<Guid, string>>)GetValue(AllLineIntervalMarkerDefinitionsProperty); }
            set { SetValue(AllLineIntervalMarkerDefinitionsProperty, value); }
        }


        /// <summary>
        /// Binds one way by default and stays null until the host supplies it. The entry chosen
        /// from it comes back through SelectedMarkerDefinition.
        /// </summary>
        public static readonly DependencyProperty AllLineIntervalMarkerDefinitionsProperty =
            DependencyProperty.Register("AllLineIntervalMarkerDefinitions", typeof(List<Tuple<Guid, string>>), typeof(HfoStatisticsCalculation), new PropertyMetadata(null));

        /// <summary>
        /// Of the three range flags, only this one starts true, so the whole trace is the initial
        /// range. The class does not enforce that exactly one of IsOptionWholeTrace,
        /// IsOptionCurrentPage and IsOptionSelectedInterval is set.
        /// </summary>
        [Category("Custom")]
        public bool IsOptionWholeTrace
        {
            get { return (bool)GetValue(IsOptionWholeTraceProperty); }
            set { SetValue(IsOptionWholeTraceProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsOptionWholeTrace...
        public static readonly DependencyProperty IsOptionWholeTraceProperty =
            DependencyProperty.Register("IsOptionWholeTrace", typeof(bool), typeof(HfoStatisticsCalculation),
                new FrameworkPropertyMetadata(true,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        [Category("Custom")]
        public bool IsOptionCurrentPage
        {
            get { return (bool)GetValue(IsOptionCurrentPageProperty); }
            set { SetValue(IsOptionCurrentPageProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsOptionCurrentPage...
        public static readonly DependencyProperty IsOptionCurrentPageProperty =
            DependencyProperty.Register("IsOptionCurrentPage", typeof(bool), typeof(HfoStatisticsCalculation),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        [Category("Custom")]
        public bool IsOptionSelectedInterval
        {
            get { return (bool)GetValue(IsOptionSelectedIntervalProperty); }
            set { SetValue(IsOptionSelectedIntervalProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsOptionSelectedInterval...
        public static readonly DependencyProperty IsOptionSelectedIntervalProperty =
            DependencyProperty.Register("IsOptionSelectedInterval", typeof(bool), typeof(HfoStatisticsCalculation),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));




        /// <summary>
        /// Tuple compares by value. Assigning a new tuple whose Guid and string equal the current
        /// ones raises no property change, so no update reaches the binding.
        /// </summary>
        [Category("Custom")]
        public Tuple<Guid, string> SelectedMarkerDefinition
        {
            get { return (Tuple<Guid, string>)GetValue(SelectedMarkerDefinitionProperty); }
            set { SetValue(SelectedMarkerDefinitionProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SelectedMarkerDefinition.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SelectedMarkerDefinitionProperty =
            DependencyProperty.Register("SelectedMarkerDefinition", typeof(Tuple<Guid, string>), typeof(HfoStatisticsCalculation),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Users
        /// </summary>
        [Category("Custom")]
        public List<string> Users
        {
            get { return (List<string>)GetValue(UsersProperty); }
            set { SetValue(UsersProperty, value); }
        }


        /// <summary>
        /// Unlike SelectedUsers, this property binds one way by default. The list of reviewers to
        /// choose from is therefore not written back from the panel unless a binding asks for
        /// TwoWay.
        /// </summary>
        public static readonly DependencyProperty UsersProperty =
            DependencyProperty.Register("Users", typeof(List<string>), typeof(HfoStatisticsCalculation), new PropertyMetadata(null));

        /// <summary>
        /// Selected users
        /// </summary>
        [Category("Custom")]
        public List<string> SelectedUsers
        {
            get { return (List<string>)GetValue(SelectedUsersProperty); }
            set { SetValue(SelectedUsersProperty, value); }
        }

        /// <summary>
        /// Defaults to null rather than an empty list, so a host reading it before any selection is
        /// made gets null.
        /// </summary>
        public static readonly DependencyProperty SelectedUsersProperty =
            DependencyProperty.Register("SelectedUsers", typeof(List<string>), typeof(HfoStatisticsCalculation),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        [Category("Custom")]
        public string FolderPath
        {
            get { return (string)GetValue(FolderPathProperty); }
            set { SetValue(FolderPathProperty, value); }
        }

        /// <summary>
        /// Defaults to an empty string rather than null, so reading FolderPath before any binding
        /// gives "". Code that checks whether a folder was chosen must test for an empty string as
        /// well as null.
        /// </summary>
        public static readonly DependencyProperty FolderPathProperty =
            DependencyProperty.Register("FolderPath", typeof(string), typeof(HfoStatisticsCalculation),
                new FrameworkPropertyMetadata(string.Empty,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        #endregion
    }
}
