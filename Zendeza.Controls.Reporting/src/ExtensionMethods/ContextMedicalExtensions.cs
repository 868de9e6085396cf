/*
 * Validates a template name typed into a TextBox by checking whether a .doc file of that name
 * already exists beside a reference file. A ValidationRule is not a DependencyObject and cannot
 * take bindings, so the reference path is held in a FullPathDP that the rule reads at validation
 * time. Failure messages come from the assembly's resource manager, which is loaded once and
 * shared by all rule instances.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using Zendeza.Framework.Utility;
using System.IO;
using System.Windows.Controls;
using System.Windows;
using System.Globalization;

namespace Zendeza.Controls.Reporting.ExtensionMethods
{
    /// <summary>
    /// Dependency property for Full file path
    /// </summary>
    public class FullPathDP : DependencyObject
    {
        /// <summary>
        /// Dependency property for Full file path
        /// </summary>
        public static readonly DependencyProperty FullPathProperty = DependencyProperty.Register("FullPath", typeof(string), typeof(FullPathDP), new PropertyMetadata(""));

        public string FullPath
        {
            get { return (string)GetValue(FullPathProperty); }
            set { SetValue(FullPathProperty, value); }
        }
    }

    /// <summary>
    /// Sets the ValidationRule
    /// </summary>
    public class FileExistValidationRule : ValidationRule
    {
        /// <summary>
        /// Dependency property
        /// </summary>
        public FullPathDP FullPath { get; set; }

        /// <summary>
        /// Resource Manager
        /// </summary>
        static readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

        /// <summary>
        /// Validation of value in TextBox 
        /// </summary>
        /// <param name="value">Text Passed in TextBox</param>
        /// <param name="cultureInfo">Culture Info</param>
        /// <returns>if Vaidation successful or not</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string name = value as string;

            //If name is empty
            if (name == null || name == string.Empty)
                return new ValidationResult(false, (string)resMgr.GetString("MsgPleaseEnterText"));

            //Adding Proposed file name
            string fileName = Directory.GetParent(FullPath.FullPath) + "\\" + name + ".doc";

            //If file already exist
            if (File.Exists(fileName))
            {
                // The test covers the whole built path and is case-sensitive, so a folder or an
                // entered name containing Model gets the model message.
                if (fileName.Contains("Model"))
                    return new ValidationResult(false, (string)resMgr.GetString("MsgAlreadyExistingModel"));
                else
                    return new ValidationResult(false, (string)resMgr.GetString("MsgAlreadyExistingBlock"));
            }
            return new ValidationResult(true, null);
        }
    }
}
