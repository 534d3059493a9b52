/*
 * Holds one device's settings as XML attributes, which XmlSerializer maps through each property's
 * XmlAttribute name; Device binds it to the config element. Numeric properties are parsed on read,
 * so a non-numeric value there makes deserialization fail. String properties keep the raw text,
 * including flag-like values such as is_default, which callers must interpret themselves. An
 * absent attribute leaves its property at 0 or null.
 */
using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
	/// <summary>
	/// Device configuration.
	/// </summary>
	public class DeviceConfiguration
	{
		#region properties
		/// <summary>
		/// Gets or sets the device identifier.
		/// </summary>
		/// <value>The device identifier.</value>
		[XmlAttribute("device_id")]
		public long DeviceId { get; set;}

		/// <summary>
		/// Gets or sets the device name.
		/// </summary>
		/// <value>The name of the device.</value>
		[XmlAttribute("device_name")]
		public string DeviceName { get; set;}

		/// <summary>
		/// Parsed as long; an empty or non-integer attribute value fails deserialization instead of
		/// defaulting.
		/// </summary>
		[XmlAttribute("config_version")]
		public long ConfigVersion { get; set;}

		[XmlAttribute("server_ip")]
		public string ServerIP { get; set;}

		[XmlAttribute("cust_username")]
		public string CustomerName { get; set;}

		[XmlAttribute("cust_password")]
		public string CustomerPassword { get; set;}

		/// <summary>
		/// Kept as text; nothing here turns it into a bool, so the accepted spellings are decided
		/// by whoever reads it.
		/// </summary>
		[XmlAttribute("is_default")]
		public string IsDefault { get; set;}

		[XmlAttribute("download_interval")]
		public int DownloadInterval { get; set;}

		[XmlAttribute("site_id")]
		public int SiteId { get; set;}

		[XmlAttribute("site_name")]
		public string SiteName { get; set;}

		[XmlAttribute("zone_id")]
		public int ZoneId { get; set;}

		[XmlAttribute("zone_name")]
		public string ZoneName { get; set;}

		[XmlAttribute("restart_enabled")]
		public string RestartEnabled { get; set;}

		/// <summary>
		/// The hour is parsed as int while restart_min stays a string, so code combining the two
		/// must convert the minute itself.
		/// </summary>
		[XmlAttribute("restart_hour")]
		public int RestartHour { get; set;}

		[XmlAttribute("restart_min")]
		public string RestartMinute { get; set;}
		
		[XmlAttribute("rotation")]
		public int Rotation { get; set;}
		
		/// <summary>
		/// Held as one unparsed string; no coordinates are parsed here.
		/// </summary>
		[XmlAttribute("viewport_top_left")]
		public string ViewportTopLeft { get; set;}
		
		[XmlAttribute("fps_limit")]
		public string FrameRateLimit { get; set;}
		
		[XmlAttribute("debug_toast")]
		public int DebugToast { get; set;}
		
		[XmlAttribute("save_errors")]
		public string SaveErrors { get; set;}
		
		[XmlAttribute("show_progress")]
		public int ShowProgress { get; set;}
		
		[XmlAttribute("error_marker")]
		public int ErrorMarker { get; set;}
		
		[XmlAttribute("show_stats")]
		public int ShowStats { get; set;}
		
		[XmlAttribute("time_sync")]
		public string TimeSync { get; set;}
		
		[XmlAttribute("broadcast")]
		public string Broadcast { get; set;}
		
		/// <summary>
		/// The port is kept as text, unlike the numeric fields, so it is not checked as a number on
		/// load.
		/// </summary>
		[XmlAttribute("broadcast_port")]
		public string BroadcastPort { get; set;}
		
		[XmlAttribute("overlay_source_type")]
		public string OverlaySourceType { get; set;}
		
		[XmlAttribute("overlay_source_params")]
		public string OverlaySourceParameters { get; set;}
		
		[XmlAttribute("overlay_prefix")]
		public string OverlayPrefix { get; set;}
		
		[XmlAttribute("overlay_suffix")]
		public string OverlaySuffix { get; set;}
		
		[XmlAttribute("overlay_alignment")]
		public string OverlayAlignment { get; set;}
		
		[XmlAttribute("overlay_duration")]
		public string OverlayDuration { get; set;}
		
		[XmlAttribute("overlay_generate_speech")]
		public string OverlayGenerateSpeech { get; set;}
		
		[XmlAttribute("overlay_speech_prefix")]
		public string OverlaySpeechPrefix { get; set;}
		
		[XmlAttribute("overlay_speech_suffix")]
		public string OverlaySpeechSuffix { get; set;}
		
		[XmlAttribute("vw_enabled")]
		public string VideoWallEnabled { get; set;}
		
		/// <summary>
		/// The wall offsets are strings while the matching sizes below are ints, so only the sizes
		/// are validated as numbers on load.
		/// </summary>
		[XmlAttribute("vw_left")]
		public string VideoWallLeft { get; set;}
		
		[XmlAttribute("vw_top")]
		public string VideoWallTop { get; set;}
		
		[XmlAttribute("vw_width")]
		public int VideoWallWidth { get; set;}
		
		[XmlAttribute("vw_height")]
		public int VideoWallHeight { get; set;}
		
		[XmlAttribute("vw_wall_width")]
		public int VideoWallAllWidth { get; set;}
		
		[XmlAttribute("vw_wall_height")]
		public int VideoWallAllHeight { get; set;}
		
		[XmlAttribute("synchronisation_method")]
		public string SynchronizationMethod { get; set;}
		
		/// <summary>
		/// This is a long, as are config_version and age, so values beyond the int range still
		/// load.
		/// </summary>
		[XmlAttribute("idle")]
		public long Idle { get; set;}
		
		[XmlAttribute("allow_external_update")]
		public string AllowExternalUpdate { get; set;}
		
		/// <summary>
		/// Gets or sets the description for the devce.
		/// </summary>
		/// <value>The description.</value>
		[XmlAttribute("description")]
		public string Description { get; set;}
		
		[XmlAttribute("age")]
		public long Age { get; set;}
		
		[XmlAttribute("network_watchdog")]
		public string NetworkWatchdog { get; set;}
		
		[XmlAttribute("desired_version")]
		public string DesiredPlayerVersion { get; set;}
		#endregion properties
	}
}
