using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Zendeza.Services.Reduction
{
    /// <summary>
    /// Bundles all information regarding a batch EEG interval reduction in a single instance
    /// </summary>
    public class EegFilePlan
    {
        /// <summary>
        /// Full file path to the EEG input file
        /// </summary>
        public string SourceEegPath { get; private set;}
        /// <summary>
        /// Full file path to the Event input file
        /// </summary>
        public string SourceEventPath { get; private set; }
        /// <summary>
        /// Full file path to the EEG output file
        /// </summary>
        public string DestinationEegPath { get; set; }
        /// <summary>
        /// Full file path to the Event output file
        /// </summary>
        public string DestinationEvtPath { get; set; }
        /// <summary>
        /// Full file path to the video input files in a ordinal array
        /// </summary>
        public string[] SourceVideoPaths { get; private set; }
        /// <summary>
        /// EEG frame interval start
        /// </summary>
        public DateTime RecordingBegin { get; private set; }
        /// <summary>
        /// EEG frame interval final
        /// </summary>
        public DateTime RecordingEnd { get; private set; }
        /// <summary>
        /// All intervals the input EEG file data will be crushed to
        /// </summary>
        public readonly List<EegIntervalPlan> Plans = new List<EegIntervalPlan>();
        /// <summary>
        /// Total samples to preserve from the original file in all intervals
        /// </summary>
        public long TotalSamples
        {
            get
            {
                return Plans.Sum(i => i.Samples);
            }
        }
        /// <summary>
        /// Total sections the total recording will be cut into
        /// </summary>
        public int TotalSections
        {
            get
            {
                return Plans.Count;
            }
        }
        /// <summary>
        /// Total Video plans to process
        /// </summary>
        public int TotalVideos
        {
            get
            {
                return Plans.Sum(i => i.VideoPlans.Count);
            }
        }
        /// <summary>
        /// Total count of files to be handled during the batch process.
        /// This is the sum of total videos + 2 (EEG and EVT files)
        /// </summary>
        public int TotalFiles
        {
            get
            {
                return TotalVideos + 2;
            }
        }
        /// <summary>
        /// Creates a new instance and generates a file name of the correct format and path for both destination files 
        /// </summary>
        public EegFilePlan(string sourceEegPath, string sourceEventPath, string[] videoPaths, DateTime recordingBegin, DateTime recordingEnd)
        {
            var eegFile = new FileInfo(sourceEegPath);

            SourceEegPath = sourceEegPath;
            DestinationEegPath = Path.Combine(eegFile.DirectoryName, Path.GetFileNameWithoutExtension(eegFile.Name) + "." + Path.GetRandomFileName() + eegFile.Extension);
            DestinationEvtPath = Path.Combine(eegFile.DirectoryName, Path.GetRandomFileName());

            SourceEventPath = sourceEventPath;
            if (!string.IsNullOrWhiteSpace(sourceEventPath)){
                var eventFile = new FileInfo(sourceEventPath);
                DestinationEvtPath = Path.Combine(eventFile.DirectoryName, Path.GetFileNameWithoutExtension(eventFile.Name) + "." + Path.GetRandomFileName() + eventFile.Extension);
            }
            SourceVideoPaths = videoPaths;
            RecordingBegin = recordingBegin;
            RecordingEnd = recordingEnd;
        }
    }
}
