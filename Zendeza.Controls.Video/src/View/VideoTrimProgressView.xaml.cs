/*
 * Binds a VideoTrimProgressViewModel data context to its host window: the model gets a close
 * callback, then is started.
 */
using System.Windows;
using System.Windows.Controls;
using Zendeza.Controls.Video.ViewModel;

namespace Zendeza.Controls.Video.View
{
    /// <summary>
    /// 截取视频进度条
    /// </summary>
    public partial class VideoTrimProgressView : UserControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public VideoTrimProgressView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 上下文改变刷新
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var dataContext = DataContext as VideoTrimProgressViewModel;
            // Other data contexts, including null, are ignored.
            if (dataContext == null)
                return;
            // Set before Start so the model can already close the window; does nothing if the
            // control has no window.
            dataContext.Close = () => Window.GetWindow(this)?.Close();
            dataContext.Start();
        }
    }
}
