/*
 * Private enums nested in EegView name marker positions, marker zones and the steps of a user
 * interaction; they hold no logic of their own.
 */
using System.Windows.Controls;

namespace Zendeza.Controls.Eeg
{
    public partial class EegView : UserControl
    {
        #region Nested Classes
        private enum MarkerPosition
        {
            GrahicRect,
            TextRect,
            LeftMargin,
            Rightmargin
        }

        /// <summary>
        /// None is the first member, so an unset MarkerZone field defaults to None.
        /// </summary>
        private enum MarkerZone
        {
            None,
            LeftRect,
            CenterRect,
            RightRect,
            TextRect
        }

        /// <summary>
        /// Idle is the first member, so an unset status field defaults to Idle.
        /// </summary>
        private enum UserInteractionStatus
        {
            Idle,
            MovingVideoCursor,
            MovingTrace,
            MovingAmplitudeMapBand,
            MovingAmplitudeMapRightMargin,
            MovingAmplitudeMapLeftMargin,
            MovingMeasureInterval,
            MovingMeasureIntervalRightMargin,
            MovingMeasureIntervalLeftMargin,
            InsertingMarkerZeroDuration,
            InsertingMarkerFirstFlag,
            InsertingMarkerSecondFlag,
            InsertingMarkerWithClickAndDrag,
            UpdatingMarkerBeginPoint,
            UpdatingMarkerEndPoint,
            UpdatingMarkerPosition,
            UpdatingMarkerText,
            MeasuringWithClickAndDrag
        }
        #endregion Nested Classes

    }
}
