using UnityEngine;

namespace ZenvaRio
{
	/*!
		\brief Represents the connection information when a device is connected or attached.
	*/
	public class LEGOConnectInfo 
	{
		//! Constructor
		public LEGOConnectInfo(JSONNode jsonData)
		{
			// Every key must be present, and a missing one throws KeyNotFoundException. A
			// non-object jsonData yields an empty dictionary, so it throws too. Type is the
			// integer cast straight to IOType with no range check.
			var dict = jsonData.GetDictionary();

			PortID = dict["PortID"].GetInt();
			HardwareRevision = new LEGORevision(dict["HardwareRevision"].GetString());
			SoftwareRevision = new LEGORevision(dict["SoftwareRevision"].GetString());
			Type = (IOType)dict["Type"].GetInt();
			PortID1 = dict["PortID1"].GetInt();
			PortID2 = dict["PortID2"].GetInt();
			VirtualConnection = dict["VirtualConnection"].GetBool();
		}
		
		//! The Id of the port.
		public int PortID { get; private set; }
		//! The hardware version of the device.
		public LEGORevision HardwareRevision { get; private set; }
		//! The software version of the device.
		public LEGORevision SoftwareRevision { get; private set; }
		//! The IO Type of the device.
		public IOType Type { get; private set; }
		//! Is the device a virtual device.
		public bool VirtualConnection { get; private set; }
		//! Virtual connection port 1
		public int PortID1 { get; private set; }
		//! Virtual connection port 2
		public int PortID2 { get; private set; }

	}
}
