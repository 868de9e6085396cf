/*
 * The splash content shown while the exam opens, which fills its text block with the product
 * version of the running assembly's file.
 */
using System.Diagnostics;
using System.Reflection;

namespace BrainQuickViewer
{
    public partial class SplashScreenView
    {
        public SplashScreenView()
        {
            this.InitializeComponent();
            textVersion.Text = GetVersion();
        }
        private string GetVersion()
        {
            FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            // Major is printed as is, minor and build are padded to two digits: product version
            // 2.3.15 becomes "2.03.15".
            return string.Format("{0:D1}.{1:D2}.{2:D2}", fileInfo.ProductMajorPart, fileInfo.ProductMinorPart, fileInfo.ProductBuildPart);
        }
    }
}
