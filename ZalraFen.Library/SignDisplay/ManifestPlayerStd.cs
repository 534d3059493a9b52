/*
 * Turns a manifest and its loaded sign data into playback. PlayManifest resets the lookup lists
 * and stops any running schedule. It then reads the first zone and plays, in priority order, that
 * zone's signlist, sequence or single sign, and falls back to a no-sign message. Signs and
 * sequences become Bundles built from a SequencePackage of Sections, and each bundle has its touch
 * and timeline events wired up before it goes to the bundle player. A signlist becomes a WeekPlan
 * of BundleEvents that the schedule player runs over time, so the lookup lists must be filled
 * before any bundle is built.
 */
namespace ZalraFen.Library.SignDisplay
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using ZalraFen.Library.SerializationObject;
    using ZalraFen.Library.SignDisplay.Scheduling;

    public class ManifestPlayerStd : IManifestPlayer
    {
        /// <summary>
        /// Receives the bundle for an immediate sign or sequence, and the no-sign message.
        /// </summary>
        private IBundlePlayer bundlePlayer;

        /// <summary>
        /// Runs week plans built from signlists; it is stopped at the start of every PlayManifest
        /// call so an old schedule cannot keep replacing what a new manifest shows.
        /// </summary>
        private ISignSchedulePlayer schedulePlayer;

        /// <summary>
        /// Per-manifest lookups, refilled in PlayManifest and searched by case-insensitive name
        /// when bundles are built; the first match wins.
        /// </summary>
        private IList<Sign> signs;
        private IList<Playlist> playlists;
        private IList<Sequence> sequences;
        private IList<SignlistNode> schedules;

        /// <summary>
        /// Playlist named by the zone, used by every section that does not get its own; it stays
        /// null when the zone names none.
        /// </summary>
        private VideoPlaylist defaultVideos;

        public ManifestPlayerStd(ISignSchedulePlayer schedPlayer, IBundlePlayer bundlePlayer)
        {
            this.bundlePlayer = bundlePlayer;
            this.schedulePlayer = schedPlayer;

            this.signs = new List<Sign>();
            this.playlists = new List<Playlist>();
            this.sequences = new List<Sequence>();
            this.schedules = new List<SignlistNode>();
            this.defaultVideos = null;
        }

        /// <summary>
        /// Rebuilds all state on each call, so a second manifest fully replaces the first. A null
        /// manifest shows the no-sign message, while a manifest without zones only logs and returns
        /// without playing anything.
        /// </summary>
        public void PlayManifest(Manifest manifest, IList<ISignData> signData)
        {
            this.signs.Clear();
            this.playlists.Clear();
            this.sequences.Clear();
            this.schedules.Clear();

            // In synchronized playback only a notice is logged here; PopulateForInteraction
            // returns early in that mode, so no touch or timeline events get wired.
            if (ZalrafenStateManager.Instance.Configuration.SynchronizedPlayback)
            {
                ZalrafenStateManager.Instance.LogInformation(Resources.Resources.InteractionDisabled);
            }

            // Stopping before any check means every path below, including the early returns,
            // leaves no previous schedule running.
            this.schedulePlayer.StopPlan();

            if (manifest == null)
            {
                this.PlayNoSignAvailable();
                return;
            }

            // Only the first zone is used; any further zones in the manifest are ignored.
            ZoneNode zone = manifest.Zones.FirstOrDefault();
            if (zone == null)
            {
                ZalrafenStateManager.Instance.LogError(Resources.Resources.NoZone);
                return;
            }

            // signData is split by runtime type, and each item goes into the list its type
            // matches; items of none of these types are dropped. Null signlists are skipped as
            // well.
            this.signs = signData.Where(sd => sd as Sign != null).Cast<Sign>().ToList();
            this.playlists = signData.Where(sd => sd as Playlist != null).Cast<Playlist>().ToList();
            this.sequences = signData.Where(sd => sd as Sequence != null).Cast<Sequence>().ToList();
            this.schedules = manifest.Signlists.Where(sd => sd != null).ToList();

            string defaultPlaylistName = zone.ZonePlaylistName;
            this.defaultVideos = null;
            // An empty name leaves defaultVideos null, and sections then get no default playlist.
            if (defaultPlaylistName.Length > 0)
            {
                var videoList = this.playlists.Where(s => s.PlaylistName.Equals(defaultPlaylistName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                this.defaultVideos = new VideoPlaylist(videoList);
            }

            int signId = zone.ZoneSignId;
            int seqId = zone.ZoneSequenceId;
            int schedId = zone.ZoneSignlistId;

            // The ids decide which kind of content plays and are checked in the order signlist,
            // sequence, sign; the first positive id wins and its matching name is used for the
            // lookup. For example, a zone with signlist id 3 and sign id 7 plays the schedule and
            // ignores the sign.
            if (schedId > 0)
            {
                string schedName = zone.ZoneSignlistName;
                this.PlaySchedule(schedName);
                return;
            }

            if (seqId > 0)
            {
                string seqName = zone.ZoneSequenceName;
                this.PlaySequence(seqName);
                return;
            }

            if (signId > 0)
            {
                string signName = zone.ZoneSignName;
                this.PlaySign(signName);
                return;
            }

            // Reached only when all three ids are zero or negative.
            ZalrafenStateManager.Instance.LogError(Resources.Resources.ZoneHasNoSign);
            this.PlayNoSignAvailable();
        }

        /// <summary>
        /// Maps an action node to its action object by case-insensitive type name; unknown types
        /// yield null, and PopulateForInteraction then drops that event.
        /// </summary>
        private static IAction GetAction(ActionNode actionNode, int framesPerSecond)
        {
            IAction action = null;
            switch (actionNode.ActionType.ToUpperInvariant())
            {
                case "TIMELINEPAUSE":
                    action = new ActionTimelinePause();
                    break;

                case "TIMELINEPLAY":
                    action = new ActionTimelinePlay();
                    break;

                case "TIMELINEGOTOFRAME":
                    // A frame number becomes a millisecond offset with the first frame at zero,
                    // using integer division. At 25 fps msPerFrame is 40, so frame 3 maps to 3 ×
                    // 40 − 40 = 80 ms. At 30 fps msPerFrame rounds down to 33.
                    int msPerFrame = 1000 / framesPerSecond;
                    int ms = (actionNode.FrameNumber.Value * msPerFrame)-msPerFrame;
                    action = new ActionTimelineGoTo(ms);
                    break;

                case "VIDEOPLAYFULLSCREEN":
                    action = new ActionVideoFullScreen(
                        actionNode.PlaylistName,
                        actionNode.TouchToClose.Value);
                    break;
            }

            return action;
        }

        /// <summary>
        /// Follows the GetAction pattern for triggers: layer touches keep the layer id, and
        /// timeline frames use the same frame-to-millisecond formula, so a trigger and a go-to
        /// action on the same frame land on the same offset.
        /// </summary>
        private static ITrigger GetTrigger(TriggerNode triggerNode, int framesPerSecond)
        {
            ITrigger trigger = null;

            switch (triggerNode.TriggerType.ToUpperInvariant())
            {
                case "LAYERTOUCH":
                    trigger = new TriggerTouch(triggerNode.LayerId);
                    break;

                case "TIMELINEONFRAME":
                    int msPerFrame = 1000 / framesPerSecond;
                    int ms = (triggerNode.FrameNumber.Value * msPerFrame) - msPerFrame;
                    trigger = new TriggerTimed(ms);
                    break;
            }

            return trigger;
        }

        /// <summary>
        /// Attaches each sign event to the bundle. The action visitor turns the action into a
        /// SignageAction bound to this bundle, the sign and the manifest's playlists, and the
        /// trigger visitor then hooks that action to its trigger.
        /// </summary>
        private void PopulateForInteraction(Bundle bundle, SequencePackage package)
        {
            if (ZalrafenStateManager.Instance.Configuration.SynchronizedPlayback)
            {
                return;
            }

            if (package == null)
            {
                return;
            }

            try
            {
                VisitorTriggerStd visitorTrigger = new VisitorTriggerStd();

                var visitorAction = new VisitorActionStd
                {
                    Bundle = bundle
                };

                // All manifest playlists are offered so that full-screen video actions can be
                // resolved by name.
                foreach (var playlist in this.playlists)
                {
                    visitorAction.Playlists.Add(playlist);
                }

                foreach (Section s in package.Sections)
                {
                    Sign sign = s.Sign;

                    int fps = sign.Animations.FramePerSecond;

                    // Both visitors are pointed at each section's sign in turn, so events bind to
                    // the sign they came from.
                    visitorAction.Sign = sign;
                    visitorTrigger.Sign = sign;
                    foreach (EventNode evNode in sign.Events)
                    {
                        ITrigger evTrigger = GetTrigger(evNode.Trigger, fps);
                        IAction evAction = GetAction(evNode.Action, fps);
                        if (evTrigger != null && evAction != null)
                        {
                            // The action must accept first so that visitorAction.SignageAction
                            // holds this event's action before the trigger visitor reads it.
                            evAction.Accept(visitorAction);
                            visitorTrigger.SignageAction = visitorAction.SignageAction;
                            evTrigger.Accept(visitorTrigger);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and ends wiring for all remaining sections and events, but
                // the caller still returns the bundle.
                ZalrafenStateManager.Instance.Logger.LogError(e);
            }
        }

        /// <summary>
        /// Builds one WeekPlan from the named signlist and hands it to the schedule player; a
        /// missing signlist shows the no-sign message instead.
        /// </summary>
        private void PlaySchedule(string schedName)
        {
            var schedule = this.schedules.Where(s => s.Name.Equals(schedName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (schedule == null)
            {
                string message = string.Format(CultureInfo.InvariantCulture, Resources.Resources.MissingScheduleFormat, schedName);
                ZalrafenStateManager.Instance.LogError(message);

                this.PlayNoSignAvailable();
                return;
            }

            // Each entry's single BundleEvent instance is added to every day it applies to, so the
            // runner sees the same bundle object on those days.
            WeekPlan singleWeekPlan = new WeekPlan();
            foreach (EntryNode entry in schedule.Entries)
            {
                string sign = entry.Sign;
                string sequence = entry.Sequence;

                Bundle bundle;
                // A non-empty sign name takes precedence over the entry's sequence.
                if (sign != null && sign.Length > 0)
                {
                    bundle = this.GetNewBundleForSign(sign);
                }
                else
                {
                    bundle = this.GetNewBundleForSequence(sequence);
                }

                string date = entry.Date;
                string time = entry.Time;
                SimpleDate simpleDate = SimpleDate.GetNewForYYYYMMDD(date);
                TimeOfDay timeOfDay = TimeOfDay.GetNewForHHMM(time);

                RecurrenceNode recurrenceNode = entry.Recurrence;
                string days = recurrenceNode.Days;
                string frequency = recurrenceNode.Frequency;

                // Days and frequency arrive as numeric strings; a null string converts to 0, and
                // non-numeric text throws FormatException.
                int bitmaskDays = Convert.ToInt32(days, CultureInfo.InvariantCulture);
                int frequencyForDays = Convert.ToInt32(frequency, CultureInfo.InvariantCulture);

                IList<DayOfWeek> listOfDaysForWeek = null;
                // Frequency 0 uses only the weekday of the entry's own date; for example, a date
                // falling on a Wednesday goes into the Wednesday plan only. The event is not
                // marked one-off, so DayPlan treats it as recurring on that weekday from its start
                // date on.
                if (frequencyForDays == 0)
                {
                    listOfDaysForWeek = new List<DayOfWeek>();
                    DayOfWeek dayOfWeek = new DateTime(simpleDate.Year, simpleDate.Month, simpleDate.Day).DayOfWeek;
                    listOfDaysForWeek.Add(dayOfWeek);
                }
                else if (frequencyForDays == 1)
                {
                    // Frequency 1 places the event on all seven days.
                    listOfDaysForWeek = new List<DayOfWeek>();
                    listOfDaysForWeek.Add(DayOfWeek.Sunday);
                    listOfDaysForWeek.Add(DayOfWeek.Monday);
                    listOfDaysForWeek.Add(DayOfWeek.Tuesday);
                    listOfDaysForWeek.Add(DayOfWeek.Wednesday);
                    listOfDaysForWeek.Add(DayOfWeek.Thursday);
                    listOfDaysForWeek.Add(DayOfWeek.Friday);
                    listOfDaysForWeek.Add(DayOfWeek.Saturday);
                }
                else if (frequencyForDays == 2)
                {
                    // Frequency 2 reads the days from a bitmask with bit 1 for Sunday up to 64 for
                    // Saturday; for example, a mask of 5 gives Sunday and Tuesday.
                    listOfDaysForWeek = ScheduleEntryHelper.GetDaysOfWeekFrom(bitmaskDays);
                }

                BundleEvent evt = new BundleEvent(simpleDate, timeOfDay, bundle);
                foreach (DayOfWeek d in listOfDaysForWeek)
                {
                    DayPlan plan = singleWeekPlan.GetPlanFor(d);
                    plan.AddEvent(evt);
                }
            }

            // Sorting is required because DayPlan.GetMostRecentEventFor scans each day backwards
            // and returns the first event at or before the current time.
            singleWeekPlan.SortEventsByTimeOfDay();
            // The schedule player stops any runner it already has and starts polling this plan.
            this.schedulePlayer.PlayWeekPlan(singleWeekPlan);
        }

        private void PlaySequence(string seqName)
        {
            Bundle bundle = this.GetNewBundleForSequence(seqName);
            this.bundlePlayer.PlayBundle(bundle);
        }

        /// <summary>
        /// Builds a package whose sections follow the sequence rows in order. A missing sequence is
        /// logged and produces a bundle with no sections. A row naming an unknown sign throws
        /// InvalidOperationException, which is not caught here.
        /// </summary>
        private Bundle GetNewBundleForSequence(string sequenceName)
        {
            var sequence = this.sequences.Where(s => s.Name.Equals(sequenceName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            SequencePackage package = new SequencePackage(sequenceName);

            if (sequence == null)
            {
                string message = string.Format(CultureInfo.InvariantCulture, Resources.Resources.MissingSequenceFormat, sequenceName);
                ZalrafenStateManager.Instance.LogError(message);
            }
            else
            {
                // Running start offset within the sequence; each section begins where the previous
                // one ended.
                long beginTime = 0;
                foreach (var row in sequence.RowNodes)
                {
                    Sign sign = this.signs.Where(s => s.ProjectName.Equals(row.SignName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    if (sign == null)
                    {
                        var error = string.Format(CultureInfo.InvariantCulture, Resources.Resources.NoSignInLookupFormat, row.SignName);
                        throw new InvalidOperationException(error);
                    }

                    // Rows use the zone playlist by default. Only a repeat of -1 looks up the
                    // row's own playlist, and when that name is not found the default is kept
                    // after logging.
                    int repeats = row.Repeat;
                    VideoPlaylist playlist = this.defaultVideos;
                    if (repeats == -1)
                    {
                        string playlistName = row.PlaylistName;
                        if (playlistName != null && playlistName.Length > 0)
                        {
                            var namedPlaylist = this.playlists.Where(s => s.PlaylistName.Equals(playlistName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                            if (namedPlaylist == null)
                            {
                                string message = string.Format(CultureInfo.InvariantCulture, Resources.Resources.MissingPlaylistFormat, row.PlaylistName);
                                ZalrafenStateManager.Instance.LogError(message);
                            }
                            else
                            {
                                playlist = new VideoPlaylist(namedPlaylist);
                            }
                        }
                    }

                    Section section = new Section(sign, repeats, playlist, beginTime);
                    package.AddSection(section);

                    // For example, if the first section ends at 12000, the second one starts at
                    // 12000.
                    beginTime = section.EndTimeInSequence;

                    string msg = string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.Resources.PreparedSectionMessageFormat,
                        section.Name,
                        section.DurationMilliseconds,
                        section.StartTimeInSequence,
                        section.EndTimeInSequence);
                    ZalrafenStateManager.Instance.LogInformation(msg);
                }
            }

            // Interaction wiring runs on the finished package, so every section's sign is visited.
            Bundle newBundle = new Bundle(package);
            this.PopulateForInteraction(newBundle, package);
            return newBundle;
        }

        private void PlaySign(string signName)
        {
            Bundle bundle = this.GetNewBundleForSign(signName);
            this.bundlePlayer.PlayBundle(bundle);
        }

        private void PlayNoSignAvailable()
        {
            this.bundlePlayer.PlayMessageSign(Resources.Resources.NoSignAvailable);
        }

        /// <summary>
        /// Single-sign counterpart of GetNewBundleForSequence. It builds one section at offset 0
        /// with the default playlist, or, when the name matches no loaded sign's ProjectName, logs
        /// and returns a bundle with an empty package.
        /// </summary>
        private Bundle GetNewBundleForSign(string signName)
        {
            var sign = this.signs.Where(s => s.ProjectName.Equals(signName, System.StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            SequencePackage package = new SequencePackage(signName);

            if (sign == null)
            {
                string message = string.Format(CultureInfo.InvariantCulture, Resources.Resources.MissingSignFormat, signName);
                ZalrafenStateManager.Instance.LogError(message);
            }
            else
            {
                Section section = new Section(sign, -2, this.defaultVideos, 0);
                package.AddSection(section);
            }

            Bundle newBundle = new Bundle(package);
            this.PopulateForInteraction(newBundle, package);
            return newBundle;
        }
    }
}
