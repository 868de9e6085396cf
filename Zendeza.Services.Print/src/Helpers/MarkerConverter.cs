/*
 * Turns a page's event markers into display markers for printing, keeping only those that can be
 * tied to the given montage lines. Convert decides which events survive and which line each one
 * belongs to, then hands each kept event to GetMarkerFromEventMarkerDto. That method copies
 * identity, timing, permissions and text and graphic styling from the event and its definition's
 * user setting.
 */
using System;
using System.Collections.Generic;
using Zendeza.Controls.Core.Objects;
using Zendeza.Domain.Entities;
using Zendeza.Domain.ExtensionMethods;
using Zendeza.Domain.Types;
using Zendeza.Framework.Graphics.Extensions;

namespace Zendeza.Services.Print.Helpers
{
    internal static class MarkerConverter
    {
        public static List<Marker> Convert(this List<EventMarker> pageEvents, List<MontageLine> montageLines)
        {
            // The capacity is an upper bound, since events can be dropped; output order follows
            // the page events.
            var ret = new List<Marker>(pageEvents.Count);
            foreach (var eventMarker in pageEvents)
            {
                // Takes the first montage line the event reports sharing a line with, or null when
                // none matches.
                var montageLine = montageLines.Find(l => eventMarker.IsOnTheSameLine(l));
                // AllLines events are kept even with no matching line, SingleLine events only with
                // a match, and events with any other reference type are dropped.
                if (eventMarker.EventDefinition.ReferenceType == EventMarkerReferenceType.AllLines ||
                    (eventMarker.EventDefinition.ReferenceType == EventMarkerReferenceType.SingleLine && montageLine != null))
                {
                    // With three montage lines and a match on the second, LineIndex is 1; an
                    // AllLines event with no match gets -1.
                    var marker = GetMarkerFromEventMarkerDto(eventMarker, montageLine != null ? montageLines.IndexOf(montageLine) : -1);
                    ret.Add(marker);
                }
            }
            return ret;
        }

        /// <summary>
        /// A lineIndex of -1 means the marker is tied to no single montage line.
        /// </summary>
        private static Marker GetMarkerFromEventMarkerDto(EventMarker eventMarker, int lineIndex = -1)
        {
            var marker = new Marker
            {
                ID =  eventMarker.ID,
                LineIndex = lineIndex,
                EventDefinitionGuid = eventMarker.EventDefinition.ID,
                Name = eventMarker.EventDefinition.Name,
                Description = eventMarker.EventDefinition.UserSetting.Description,
                Begin = eventMarker.Begin,
                End = eventMarker.End,
                IsPredefined = eventMarker.EventDefinition.IsPredefined,
                IsDefinitionAdjustable = eventMarker.EventDefinition.IsDefinitionAdjustable,
                CanInsert = eventMarker.EventDefinition.CanInsert,
                CanDelete = eventMarker.EventDefinition.CanDelete,
                CanUpdateText = eventMarker.EventDefinition.CanUpdateText,
                CanUpdatePosition = eventMarker.EventDefinition.CanUpdatePosition,
                CanReassign = eventMarker.EventDefinition.CanReassign,
                ReferenceType =  eventMarker.EventDefinition.ReferenceType,
                DurationType =  eventMarker.EventDefinition.DurationType,
                VisualizationType = eventMarker.EventDefinition.UserSetting.VisualizationType,

                //Text
                Text = eventMarker.Text,
                TextType = eventMarker.EventDefinition.TextType,
                TextColor = eventMarker.EventDefinition.UserSetting.TextArgbColor.ToWpfColor(),
                TextVerticalAlignment = eventMarker.EventDefinition.UserSetting.TextPositionType,
                FontFamily = eventMarker.EventDefinition.UserSetting.FontFamily,
                FontSize = eventMarker.EventDefinition.UserSetting.FontSize,
                FontItalic = eventMarker.EventDefinition.UserSetting.FontItalic,
                FontBold = eventMarker.EventDefinition.UserSetting.FontBold,

                //Graphic
                GraphicType = eventMarker.EventDefinition.UserSetting.GraphicType,
                GraphicColor = eventMarker.EventDefinition.UserSetting.GraphicArgbColor.ToWpfColor(),

                //Predefined event marker configuration
                InsertionType = eventMarker.EventDefinition.InsertionType,
                FixedInsertionDuration = eventMarker.EventDefinition.FixedInsertionDuration,
                CreatedBy = eventMarker.CreatedBy,
                UpdatedBy = eventMarker.UpdatedBy,
                CreatedDate = eventMarker.CreatedDate,
                UpdatedDate = eventMarker.UpdatedDate
            };
            return marker;
        }
    }
}
