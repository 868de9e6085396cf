/*
 * Names where the anchor point meets text drawn by DrawingContextExtension.DrawText: the text's
 * top, middle or bottom edge.
 */
using System.Printing;
using System.Windows;
using System.Windows.Controls;

using Common.Logging;

using Zendeza.Controls.Core.Objects;
using Zendeza.Domain.Entities;
using Zendeza.Domain.ExtensionMethods;
using Zendeza.Services.Common;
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
