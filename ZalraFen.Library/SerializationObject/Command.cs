using System.Xml.Serialization;

namespace ZalraFen.Library.SerializationObject
{
	/// <summary>
	/// Command object.
	/// </summary>
	public class Command
	{
		/// <summary>
		/// Gets or sets the command identifier.
		/// </summary>
		/// <value>The command identifier.</value>
		[XmlAttribute("id")]
		public int CommandId { get; set;}

		/// <summary>
		/// Gets or sets the device identifier.
		/// </summary>
		/// <value>The device identifier.</value>
		[XmlAttribute("device_id")]
		public long DeviceId { get; set;}

		/// <summary>
		/// Gets or sets the name of the command.
		/// </summary>
		/// <value>The name of the command.</value>
		[XmlAttribute("command")]
		public string CommandName { get; set;}

		/// <summary>
		/// Gets or sets the command status.
		/// </summary>
		/// <value>The command status.</value>
		[XmlAttribute("status")]
		public int CommandStatus { get; set;}

		/// <summary>
		/// Gets or sets the date time.
		/// </summary>
		/// <value>The date time.</value>
		[XmlAttribute("datetime")]
		public string DataTime { get; set;}
	}
}
