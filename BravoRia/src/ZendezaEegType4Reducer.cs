/*
 * Builds reduced Type 4 EEG recordings from chosen time intervals. IsSupported accepts a path
 * whose header reports Header4. MakeEegPlan checks the intervals against the recording and builds
 * one interval plan per interval, each listing the source-video pieces that overlap it.
 * ExecuteEegPlan then copies each interval's data into sections of a duplicated header, registers
 * the planned videos, clamps event markers into the intervals and adds note markers.
 * UpdateVideoPointers reads the destination header written by ExecuteEegPlan and rewrites its
 * video numbers from the plans' destination ids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

using Zendeza.Data.Common;
using Zendeza.Data.Eeg;
using Zendeza.Data.Eeg4;
using Zendeza.Data.Event;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Reduction;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Services.Reduction;


namespace BravoRia
{
	public class ZendezaEegType4Reducer
		: EegReducer
	{
		public override string Name => "Zendeza Type 4 EEG Reducer";

		public override bool IsSupported( string eegPath, string evtPath )
		{
			LOG.Trace( "Begin" );
			try
			{
				EegFileInfo info = new EegFileInfo( eegPath );
				if( !info.IsValid )
				{
					LOG.Warn( eegPath + " is not a valid EEG file." );
					return false;
				}

				LOG.Debug( $"EegFileInfo(\"{eegPath}\").FileType = {info.FileType}" );
				if( info.FileType == EegFileType.Header4 )
					return true;

				return false;
			}
			catch
			{
				// Any exception while reading the header makes the path unsupported instead of
				// reaching the caller.
				return false;
			}
			finally
			{
				LOG.Trace( "End" );
			}
		}
		public override EegFilePlan MakeEegPlan( string eegPath, string evtPath, string[] videoPaths, List<ReductionInterval> intervals )
		{
			LOG.Trace( "Begin" );
			IEegDataContext eeg = null;
			IEventContext evt = null;
			try
			{
				// Distinct treats intervals the comparer reports as intersecting as duplicates; if
				// any are dropped, the counts differ and the request is rejected.
				if( intervals.Distinct(new IntervalIntersectsComparer()).ToList().Count != intervals.Count )
					throw IntervalsOverlap();

				// Sorts the caller's list in place; plan order, and so the order of output
				// sections, follows it.
				intervals.Sort();

				FileInfo f = new FileInfo( eegPath );
				if( !f.Exists )
					throw TraceFileNotFound( eegPath );

				eeg = new EegFileContext4( f.FullName, videoPaths );
				// The event file is optional: a blank path skips it, but a named path that does
				// not exist throws.
				if( !string.IsNullOrWhiteSpace( evtPath ) )
				{
					if( File.Exists( evtPath ) )
						evt = EventContextFactory.GetEventFileContext4( evtPath );
					else
						throw EventFileNotFound( evtPath );
				}

				// These bound checks rely on Sort having put the earliest interval first and the
				// latest last; an empty list throws ArgumentOutOfRangeException at this index.
				if( intervals[intervals.Count-1].Range.Max > eeg.RecordingEnd )
					throw LastIntervalLater();

				if( intervals[0].Range.Min < eeg.RecordingBegin )
					throw FirstIntervalBefore();

				EegFilePlan plan = new EegFilePlan( eegPath, evtPath, videoPaths, eeg.RecordingBegin, eeg.RecordingEnd );
				foreach( ReductionInterval interval in intervals )
					plan.Plans.Add( MakeEegPlan( eeg, interval ) );

				return plan;
			}
			finally
			{
				// The contexts are disposed even when a check throws; the returned plan holds only
				// paths and times.
				eeg?.Dispose();
				evt?.Dispose();
				LOG.Trace( "End" );
			}
		}
		/// <summary>
		/// Samples are sampling frequency times interval length, truncated: at 256 Hz a 10 s
		/// interval gives 2560 samples. The header is read again from the file for each interval.
		/// </summary>
		private EegIntervalPlan MakeEegPlan( IEegDataContext eeg, ReductionInterval interval )
		{
			EegIntervalPlan plan = new EegIntervalPlan( interval );
			EegFileInfo info4 = new EegFileInfo( eeg.FilePath );
			plan.Samples = (long)(info4.SamplingFrequency * (interval.Range.Max - interval.Range.Min).TotalSeconds);

			plan.VideoPlans.AddRange( MakeVideoPlan( eeg, interval ) );
			return plan;
		}

		/// <summary>
		/// Each requested video range is clamped against every source video, and each non-null
		/// result adds a plan, so one range can yield several plans, one per source video it
		/// overlaps.
		/// </summary>
		private List<VideoPlan> MakeVideoPlan( IEegDataContext eeg, ReductionInterval interval )
		{
			List<VideoPlan> list = new List<VideoPlan>();
			foreach( Range<DateTime> videoInterval in interval.VideoIntervals )
			{
				foreach( VideoInfo source in eeg.Videos )
				{
					Range<DateTime> sourceVideoInterval = new Range<DateTime>( source.Begin, source.End );
					Range<DateTime> destVideoInterval = videoInterval.Clamp( sourceVideoInterval );
					if( destVideoInterval != null )
						list.Add( new VideoPlan( source, destVideoInterval ) );
				}
			}
			return list;
		}

		public override bool ExecuteEegPlan( EegFilePlan plan, ProgressWithState<double, int> progress, CancellationToken token )
		{
			LOG.Trace( "Begin" );

			if( token.IsCancellationRequested )
				return false;

			IEegDataContext sourceEeg = null;
			IEegDataContext destEeg = null;
			IEventContext sourceEvt = null;
			IEventContext destEvt = null;
			try
			{
				FileInfo f = new FileInfo( plan.SourceEegPath );
				if( !f.Exists )
					throw TraceFileNotFound( plan.SourceEegPath );

				sourceEeg = new EegFileContext4( f.FullName, plan.SourceVideoPaths );
				if( !string.IsNullOrWhiteSpace( plan.SourceEventPath ) )
				{
					if( File.Exists( plan.SourceEventPath ) )
						sourceEvt = EventContextFactory.GetEventFileContext4( plan.SourceEventPath );
					else
						throw EventFileNotFound( plan.SourceEventPath );
				}

				// The destination starts as a copy of the source header. Its video list is then
				// rebuilt with every original video marked Deleted, and the planned videos are
				// added as New per interval below.
				destEeg = sourceEeg.CreateDuplicatedHeader( plan.DestinationEegPath, FileOpenMode.CreateNew );
				destEvt = EventContextFactory.CreateNewEventContext( plan.DestinationEvtPath );

				destEeg.Videos.Clear();
				foreach( VideoInfo video in sourceEeg.Videos )
				{
					VideoInfo v = new VideoInfo( video ) {EntityStatus = EntityStatus.Deleted};
					destEeg.Videos.Add( v );
				}

				destEeg.EventMarkers.Clear();
				destEeg.SaveChanges( false, false );  // Have to save to make sure Event Markers are deleted, and to be able to AppendSection()

				// One progress slot per interval, each running from 0 to 100.
				double[] intervalProgress = new double[plan.Plans.Count];
				for( int i = 0; i < plan.Plans.Count; i++ )
				{
					EegIntervalPlan itvPlan = plan.Plans[i];
					destEeg.AppendSection( itvPlan.Source.Range.Min );

					double totalSeconds = (itvPlan.Source.Range.Max - itvPlan.Source.Range.Min).TotalSeconds;

					for( DateTime timestamp = itvPlan.Source.Range.Min; timestamp < itvPlan.Source.Range.Max; )
					{
						TimeSpan chunk = TimeSpan.FromMinutes( 1 );
						// At most one minute is read per step, and the last step takes the
						// remainder: a 150 s interval is read as 60, 60 and 30 s.
						if( (itvPlan.Source.Range.Max.Subtract( timestamp ).TotalMinutes) <= (TimeSpan.FromMinutes( 1 )).TotalMinutes )
							chunk = itvPlan.Source.Range.Max.Subtract( timestamp );

						byte[] buffer = sourceEeg.GetDataBuffer( timestamp, chunk );
						destEeg.AppendDataBuffer( buffer );

						timestamp = timestamp.Add( chunk );
						intervalProgress[i] = 100.0 * (timestamp - itvPlan.Source.Range.Min).TotalSeconds / totalSeconds;
						// Overall progress is the mean of the slots: with 4 intervals, the first
						// done and the second at 50, it reports 25 + 12.5 = 37.5.
						progress.Report( Enumerable.Sum( intervalProgress, p2 => 100.0 / (intervalProgress.Length) * p2 / 100 ) );
					}

					foreach( VideoPlan video in itvPlan.VideoPlans )
					{
						// Each planned video gets a new entry pointing at its reduced file, with
						// begin and duration taken from its clamped range.
						VideoInfo v = new VideoInfo( video.Source ) {Source = new Uri( video.DestinationPath ), EntityStatus = EntityStatus.New, Begin = video.Range.Min, Duration = video.Range.Max - video.Range.Min};
						destEeg.Videos.Add( v );
					}
				}

				// Markers from the EEG and from the separate event file are clamped into each
				// interval, so a marker spanning two intervals yields one copy per interval.
				foreach( Range<DateTime> interval in plan.Plans.Select(i => i.Source.Range) )
				{
					foreach( EventMarker original in sourceEeg.EventMarkers )
					{
						EventMarker source = new EventMarker( original );
						Range<DateTime> eventRange = new Range<DateTime>( source.Begin, source.End );
						Range<DateTime> reducedEvent = eventRange.Clamp( interval );
						if( reducedEvent != null )
						{
							// A clamped end that lands exactly on an interval boundary moves 1 ms
							// inward: a marker clamped to start at the interval's 10:00:00.000
							// begins at 10:00:00.001, so it lies strictly inside the section.
							source.Begin = reducedEvent.Min == interval.Min ? reducedEvent.Min + TimeSpan.FromMilliseconds( 1 ) : reducedEvent.Min;
							source.End = reducedEvent.Max == interval.Max ? reducedEvent.Max - TimeSpan.FromMilliseconds( 1 ) : reducedEvent.Max;
							source.EntityStatus = EntityStatus.New;
							destEeg.EventMarkers.Add( source );
						}
					}

					if( sourceEvt != null )
					{
						foreach( EventMarker original in sourceEvt.EventMarkers )
						{
							// These markers are copied field by field and go to the destination
							// event file, not to the EEG.
							EventMarker source = new EventMarker( original.ID, original.EventDefinition, original.Begin, original.End, original.Text, original.Value, original.ExtraValue, original.ExtraText, original.IsExternal, original.InvNotInvElectrodeIDs, original.CreatedDate, original.CreatedBy, original.UpdatedDate, original.UpdatedBy );
							Range<DateTime> eventRange = new Range<DateTime>( source.Begin, source.End );
							Range<DateTime> reducedEvent = eventRange.Clamp( interval );
							if( reducedEvent != null )
							{
								source.Begin = reducedEvent.Min == interval.Min ? reducedEvent.Min + TimeSpan.FromMilliseconds( 1 ) : reducedEvent.Min;
								source.End = reducedEvent.Max == interval.Max ? reducedEvent.Max - TimeSpan.FromMilliseconds( 1 ) : reducedEvent.Max;
								source.EntityStatus = EntityStatus.New;
								destEvt.EventMarkers.Add( source );
							}
						}
					}
				}

				for( int i = 0; i < plan.Plans.Count; i++ )
				{
					ReductionInterval interval = plan.Plans[i].Source;
					if( !string.IsNullOrWhiteSpace( interval.StartNote ) )
					{
						// The note text comes from HandleNoteTokens, which gets the interval index
						// and bounds. Start and end notes sit 1 ms inside the interval, like the
						// clamped markers.
						string text = HandleNoteTokens( interval.StartNote, i, interval.Range.Min, interval.Range.Max );
						EventMarker evt = new EventMarker( EventMarkerDefinitionPredefined.DefinitionNote, interval.Range.Min + TimeSpan.FromMilliseconds( 1 ), text ) {EntityStatus = EntityStatus.New};
						destEeg.EventMarkers.Add( evt );
					}

					if( !string.IsNullOrWhiteSpace( interval.EndNote ) )
					{
						string text = HandleNoteTokens( interval.EndNote, i, interval.Range.Min, interval.Range.Max );
						EventMarker evt = new EventMarker( EventMarkerDefinitionPredefined.DefinitionNote, interval.Range.Max - TimeSpan.FromMilliseconds( 1 ), text ) {EntityStatus = EntityStatus.New};
						destEeg.EventMarkers.Add( evt );
					}
				}

				// Both destination files are saved only after all sections, videos and markers
				// have been added.
				destEeg.SaveChanges( false, false );
				destEvt.SaveChanges( false, false );
				return true;
			}
			finally
			{
				sourceEeg?.Dispose();
				sourceEvt?.Dispose();

				destEeg?.Dispose();
				destEvt?.Dispose();
				LOG.Trace( "End" );
			}
		}

		public override bool UpdateVideoPointers( EegFilePlan plan )
		{
			LOG.Trace( "Begin" );


			// The destination header must list exactly plan.TotalVideos video numbers, or the call
			// throws before anything is written.
			System.Collections.Generic.List<int> eeg4reducerVideoIds = EegHeader.ReadVideoFileNumbers( plan.DestinationEegPath );
			if( eeg4reducerVideoIds.Count != plan.TotalVideos )
				throw VideoStructureInvalid();

			List<int> excessVideoIndices = new List<int>();
			// The new list holds each video plan's DestinationId in interval order and replaces
			// the header's numbers.
			foreach( VideoPlan skipVideo in plan.Plans.SelectMany( s => s.VideoPlans ) )
				excessVideoIndices.Add( skipVideo.DestinationId );

			EegHeader.WriteVideoFileNumbers( plan.DestinationEegPath, excessVideoIndices );
			LOG.Trace( "End" );
			return true;
		}
	}
}
