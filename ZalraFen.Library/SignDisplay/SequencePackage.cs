using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Represents a sequence package of sections to play.
    /// </summary>
    public class SequencePackage
    {
        private List<Section> sections = new List<Section>();
        private List<VideoPlaylist> videoPlaylists = new List<VideoPlaylist>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SequencePackage"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public SequencePackage(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the duration in milliseconds.
        /// </summary>
        /// <value>
        /// The duration milliseconds.
        /// </value>
        public long DurationMilliseconds { get; private set; }

        /// <summary>
        /// Gets the total number of sections to be played.
        /// </summary>
        public int NumberOfSections
        {
            get
            {
                return sections.Count;
            }
        }

        /// <summary>
        /// Gets all the sections in this sequence.
        /// </summary>
        public IReadOnlyCollection<Section> Sections
        {
            get
            {
                // AsReadOnly wraps the live list, so sections added later show up in a collection
                // already handed out.
                return sections.AsReadOnly();
            }
        }

        /// <summary>
        /// Adds the section.
        /// </summary>
        /// <param name="section">The section.</param>
        public void AddSection(Section section)
        {
            if (section != null)
            {
                // A section may belong to only one package. Parent and IndexInSequence are set
                // here and are relied on by GetNextSection and GetPreviousSection.
                if (section.Parent != null)
                {
                    string message = string.Format(CultureInfo.InvariantCulture, "Attempted to add a section '{0}' to a second sequence '{1}'", section.Name, Name);
                    throw new InvalidOperationException(message);
                }
                sections.Add(section);
                section.Parent = this;
                section.IndexInSequence = sections.Count - 1;
                // Only the package total changes here. The section keeps the start time it was
                // built with, so GetSectionForTime is accurate only if that start was already
                // correct or RecalculateTimings has been called since.
                DurationMilliseconds = DurationMilliseconds + section.DurationMilliseconds;
            }
        }

        /// <summary>
        /// Gets the <see cref="Section"/> with the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>Section at a specific index</returns>
        public Section GetSectionAt(int index)
        {
            // ElementAtOrDefault returns null for any index out of range, including a negative
            // one, instead of throwing.
            return sections.ElementAtOrDefault(index);
        }

        /// <summary>
        /// Gets the <see cref="Section"/> with a specified time in m/s.
        /// </summary>
        /// <param name="packageTimeMS">The package time in m/s</param>
        /// <returns>
        /// Section at the specified time.
        /// </returns>
        public Section GetSectionForTime(long packageTimeMS)
        {
            // On an empty package the range is 0 to -1, so the search returns null at once.
            return GetSectionForTime(packageTimeMS, 0, NumberOfSections - 1);
        }

        /// <summary>
        /// Gets the section with the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        public Section GetSectionNamed(string name)
        {
            // The comparison ignores case. When several sections share a name, the first one added
            // wins.
            Section section = sections.FirstOrDefault<Section>(s => s.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            return section;
        }

        /// <summary>
        /// Determines whether this instance is empty.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is empty; otherwise, <c>false</c>.
        /// </returns>
        public bool IsEmpty()
        {
            return this.sections.Count == 0;
        }

        /// <summary>
        /// Ensure all sections have a delay between playing.
        /// This is to allow changes in the sign playback to compensate for different aspect ratios
        /// and the difference in aspect ratio between the sign and the video in the slide.
        /// </summary>
        /// <param name="delay">The delay.</param>
        public void SetSignagePreDelays(long delay)
        {
            // Only PreDelay is stored here. Durations and start times stay as they are until
            // RecalculateTimings runs.
            foreach (Section section in sections)
            {
                section.PreDelay = delay;
            }
        }

        /// <summary>
        /// Ensures any video playlist has a delay between content.
        /// This is to allow changes in the video playback to compensate for different aspect ratios
        /// between the sign and the video in the slide.
        /// </summary>
        /// <param name="delay">The delay.</param>
        public void SetVideoPreDelays(long delay)
        {
            foreach (Section section in sections)
            {
                if (section.VideoPlaylist != null)
                {
                    section.VideoPlaylist.SetFixedPreDelays(delay);
                }
            }
        }

        /// <summary>
        /// Should be called if changes are made to the individual section timings.
        /// </summary>
        public void RecalculateTimings()
        {
            // The playlists are recalculated first because WaitForVideo sections copy the playlist
            // duration. Each playlist appears once even if several sections share it.
            PopulateVideoPlaylists();
            foreach (VideoPlaylist playlist in this.videoPlaylists)
            {
                playlist.RecalculateTimings();
            }

            DurationMilliseconds = 0;
            foreach (Section section in sections)
            {
                // The duration must be recalculated before the start is assigned, because the
                // start setter computes EndTimeInSequence. Starts are cumulative: sections of 4500
                // ms and 12500 ms start at 0 and 4500, and the package lasts 17000 ms.
                section.RecalculateTiming();
                section.StartTimeInSequence = DurationMilliseconds;

                DurationMilliseconds += section.DurationMilliseconds;
            }
        }

        /// <summary>
        /// Gets the next section for a specified current section.
        /// </summary>
        /// <param name="currentSection">The length section.</param>
        /// <returns>
        /// The <see cref="Section"/> that would be played following the current section or null.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">currentSection</exception>
        public Section GetNextSection(Section currentSection)
        {
            if (currentSection == null)
            {
                throw new ArgumentNullException("currentSection");
            }
            // Membership is checked by package name ignoring case, not by reference, so a section
            // from another package with an equal name passes this check.
            if (currentSection.Parent == null || 
                currentSection.Parent.Name.Equals(Name, StringComparison.OrdinalIgnoreCase) == false)
            {
                string name = currentSection.Parent == null ? "NULL" : currentSection.Parent.Name;
                string message = string.Format(CultureInfo.InvariantCulture, "Attempted to find next section in '{0}' but the parameter was in '{1}'", Name, name);
                throw new InvalidOperationException(message);
            }
            Section nextSection = null;
            // A single-section package returns the same section, so it keeps playing. Otherwise
            // there is no wrap-around, and the last section gets null.
            if (NumberOfSections == 1)
            {
                nextSection = currentSection;
            }
            else
            {
                int nextIndex = (int)currentSection.IndexInSequence + 1;
                nextSection = sections.ElementAtOrDefault(nextIndex);
            }
            
            return nextSection;
        }

        /// <summary>
        /// Gets the previous section for a specified current section.
        /// </summary>
        /// <param name="currentSection">The length section.</param>
        /// <returns>
        /// The <see cref="Section"/> that would be played prior to the current section or null.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">currentSection</exception>
        public Section GetPreviousSection(Section currentSection)
        {
            if (currentSection == null)
            {
                throw new ArgumentNullException("currentSection");
            }
            if (currentSection.Parent == null || 
                currentSection.Parent.Name.Equals(Name, StringComparison.OrdinalIgnoreCase) == false)
            {
                string name = currentSection.Parent == null ? "NULL" : currentSection.Parent.Name;
                string message = string.Format(CultureInfo.InvariantCulture, "Attempted to find next section in '{0}' but the parameter was in '{1}'", Name, name);
                throw new InvalidOperationException(message);
            }
            Section prevSection = null;
            if (NumberOfSections == 1)
            {
                prevSection = currentSection;
            }
            else
            {
                // For the first section the index becomes -1, which yields null.
                int prevIndex = (int)currentSection.IndexInSequence - 1;
                prevSection = sections.ElementAtOrDefault(prevIndex);
            }

            return prevSection;
        }

        /// <summary>
        /// Gets the <see cref="Section"/> for time.
        /// </summary>
        /// <param name="sequenceTime">The sequence time in ms.</param>
        /// <param name="indexMin">The index min.</param>
        /// <param name="indexMax">The index max.</param>
        /// <returns>Section for a particular time.</returns>
        private Section GetSectionForTime(long sequenceTime, int indexMin, int indexMax)
        {
            Section section = null;

            if (indexMax >= indexMin)
            {
                // This binary search relies on sections being ordered by start time without
                // overlaps, as RecalculateTimings lays them out. With sections spanning 0-4499 and
                // 4500-16999, a time of 5000 finds index 1. A time in a gap or past the last end
                // gives null.
                int midIndex = indexMin + ((indexMax - indexMin) / 2);
                Section tempSection = sections.ElementAtOrDefault(midIndex);

                if (tempSection != null)
                {
                    long start = tempSection.StartTimeInSequence;
                    long end = tempSection.EndTimeInSequence;

                    if (sequenceTime < start)
                    {
                        section = GetSectionForTime(sequenceTime, indexMin, midIndex - 1);
                    }
                    else if (sequenceTime > end)
                    {
                        section = GetSectionForTime(sequenceTime, midIndex + 1, indexMax);
                    }
                    else
                    {
                        section = tempSection;
                    }
                }
            }
            return section;
        }


        private void PopulateVideoPlaylists()
        {
            this.videoPlaylists.Clear();
            foreach (Section section in this.sections)
            {
                // Contains uses VideoPlaylist's equality, so a playlist shared by several sections
                // is added once.
                if(section.VideoPlaylist != null && !videoPlaylists.Contains(section.VideoPlaylist))
                {
                    this.videoPlaylists.Add(section.VideoPlaylist);
                }
            }
        }
    }
}
