using System.Printing;
using System.Windows;
using System.Windows.Controls;

using Common.Logging;

using Zendeza.Controls.Core.Controls.Montage;
using Zendeza.Controls.Core.Objects;
using Zendeza.Domain.Entities;
using Zendeza.Domain.ExtensionMethods;
using Zendeza.Domain.Settings;
using Zendeza.Services.Common;
using Zendeza.Services.EegReview.Common.Helpers;
using Zendeza.Services.EegReview.Common.ViewModel;
using Zendeza.Services.EegReview.Infrastructure;
using Zendeza.Services.Print.Helpers;
using Zendeza.Services.Settings;

namespace Zendeza.Services.Print
{
    public enum VertAlignment
    {
        Top,
        Middle,
        Bottom,
    }
}
