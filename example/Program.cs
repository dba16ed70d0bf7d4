// Does TIA Portal's part: fills the stand-in with one running process and its open project, then
// calls the bridge and prints what it gives.
using System;
using System.Collections.Generic;
using Siemens.Engineering;
using Siemens.Engineering.Connection;
using Siemens.Engineering.HW;
using Siemens.Engineering.HW.Features;
using Siemens.Engineering.Online;
using Siemens.Engineering.SW;

internal static class Program {
/// <summary>
/// Services go on the CPU item, since DeviceItem.GetService searches only that item's own Services
/// list.
/// </summary>
private static Device _Station(string typeName, string cpuName, string cpuTypeName, params object[] services){
	DeviceItem cpu = new DeviceItem { Name = cpuName, Attributes = { ["TypeName"] = cpuTypeName } };
	cpu.Services.AddRange(services);
	return new Device { Attributes = { ["TypeName"] = typeName }, DeviceItems = { cpu } };
}
internal static void Main(){
	// One mode, one PC interface and two targets give PLC_1500 two connections, "PN/IE: Ethernet ➤
	// X1" and "PN/IE: Ethernet ➤ X2".
	OnlineProvider online1500 = new OnlineProvider();
	online1500.Configuration.Modes.Add(new ConfigurationMode { Name = "PN/IE", PcInterfaces = { new ConfigurationPcInterface { Name = "Ethernet",
		TargetInterfaces = { new ConfigurationTargetInterface { Name = "X1" }, new ConfigurationTargetInterface { Name = "X2" } } } } });
	OnlineProvider online1200 = new OnlineProvider();
	OnlineProvider online300 = new OnlineProvider();
	Project project = new Project();
	project.Devices.Add(_Station("S7-1500 station", "PLC_1500", "CPU 1511-1 PN", online1500, new SoftwareContainer { Software = new PlcSoftware() }));
	project.Devices.Add(_Station("S7-300 station", "PLC_300", "CPU 315-2 PN/DP", online300));
	// This device has no TypeName, so GetAttribute throws for it; as in the tests, it is skipped
	// without ending the search.
	project.Devices.Add(new Device { DeviceItems = { new DeviceItem { Name = "HMI_1" } } });
	project.DeviceGroups.Add(new DeviceUserGroup { Name = "Line.1", Devices = { _Station("S7-1200 station", "PLC_1200", "CPU 1214C DC/DC/DC", online1200) } });
	TiaPortalProcess process = new TiaPortalProcess { Id = 4711 };
	process.Portal.Projects.Add(project);
	TiaPortal.Processes.Add(process);

	// No process has Id 1234, so this should print 0x80004005; the next call returns 0 and stores
	// the session that GoOfflineAll uses.
	Console.WriteLine("AttachToTiaPortal(1234): 0x{0:X8}", TiaBridge.AttachToTiaPortal(1234));
	Console.WriteLine("AttachToTiaPortal(4711): 0x{0:X8}", TiaBridge.AttachToTiaPortal(4711));
	Dictionary<string, PlcInfo> plcs = new Dictionary<string, PlcInfo>();
	// Top-level devices, then groups, go into one dictionary; with false the S7-300 station is
	// left out, so PLC_300 is not printed.
	TiaBridge._GetAllPlcs(project.Devices, "", plcs, false);
	TiaBridge._GetAllPlcs(project.DeviceGroups, "", plcs, false);
	foreach(KeyValuePair<string, PlcInfo> plc in plcs){
		Console.WriteLine("PLC {0} ({1})", plc.Key, plc.Value._TypeName);
		foreach(string connection in plc.Value._Connections.Keys){
			Console.WriteLine("\t{0}", connection);
			}
		}
	// GoOfflineAll walks the attached project, not this dictionary, so all three, PLC_300
	// included, should print False.
	Console.WriteLine("GoOfflineAll: 0x{0:X8}", TiaBridge.GoOfflineAll());
	Console.WriteLine("Online after: PLC_1500 {0}, PLC_1200 {1}, PLC_300 {2}", online1500.IsOnline, online1200.IsOnline, online300.IsOnline);
}
}
