/*
 * Wraps the TIA Portal Openness API for a native caller: methods attach to a running TIA Portal
 * process, collect PLCs and their online connections from the first project, take them offline,
 * and flatten compiler or download message trees into text. A successful attach stores the portal
 * in GlobalObjects.s_Session, which GoOfflineAll reads. Public entry points return 0 on success or
 * an HRESULT-style negative code, and pass exception text to _SetLastTiaError.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Engineering;
using Siemens.Engineering.Compiler;
using Siemens.Engineering.Connection;
using Siemens.Engineering.Download;
using Siemens.Engineering.Download.Configurations;
using Siemens.Engineering.HW;
using Siemens.Engineering.HW.Features;
using Siemens.Engineering.Online;
using Siemens.Engineering.SW;

internal static partial class TiaBridge {
/// <summary>
/// Maps a Win32 error to an HRESULT. Values that are zero or negative as an int come back
/// unchanged; 5 becomes 0x80070005.
/// </summary>
internal static int HRESULT_FROM_WIN32(uint x){
	return (int)((int)x <= 0 ? x : (x & 0xFFFF | 0x80070000));
}
internal static int AttachToTiaPortal(int processId){
	IList<TiaPortalProcess> processes;
	Logging.Log(1, "AttachToTiaPortal processId={0}", processId);
	try {
		// A new session replaces any earlier one even when no process matches, so the old
		// attachment is dropped either way.
		GlobalObjects.s_Session = new TiaSession();
		processes = TiaPortal.GetProcesses();
		foreach(TiaPortalProcess process in processes){
			if(process.Id == processId){
				GlobalObjects.s_Session._TiaPortal = process.Attach();
				return 0;
				}
			}
		// No running process had the requested id.
		return -2147467259;
		}
	catch(Exception ex){
		_SetLastTiaError(ex.Message);
		return ex.HResult;
		}
}
internal static bool _Is1200(string typeName){
	return typeName.StartsWith("S7-1200 ");
}
internal static bool _Is1500(string typeName){
	return typeName.StartsWith("S7-1500 ") || typeName.StartsWith("ET 200SP");
}
internal static Dictionary<string, ConfigurationTargetInterface> _GetAllConnections(DeviceItem cpuItem){
	Dictionary<string, ConfigurationTargetInterface> connections = new Dictionary<string, ConfigurationTargetInterface>();
	OnlineProvider onlineProvider = cpuItem.GetService<OnlineProvider>();
	if(onlineProvider != null){
		foreach(ConfigurationMode mode in onlineProvider.Configuration.Modes){
			foreach(ConfigurationPcInterface pcInterface in mode.PcInterfaces){
				foreach(ConfigurationTargetInterface targetInterface in pcInterface.TargetInterfaces){
					Logging.Log(1, "Found connection mode={0} pcInterface={1} targetInterface={2}", mode.Name, pcInterface.Name, targetInterface.Name);
					// The key joins mode, PC interface and target interface. A repeated triple
					// overwrites the earlier entry. A CPU without an OnlineProvider yields an
					// empty dictionary.
					connections[mode.Name + ": " + pcInterface.Name + " ➤ " + targetInterface.Name] = targetInterface;
					}
				}
			}
		}
	return connections;
}
internal static void _GetAllPlcs(DeviceComposition deviceComposition, string path, Dictionary<string, PlcInfo> plcs, bool bIncludeLegacyPlcs){
	foreach(Device device in deviceComposition){
		try {
			string typeName = device.GetAttribute("TypeName").ToString();
			// With bIncludeLegacyPlcs set, every device is searched, whatever its family prefix.
			if(_Is1200(typeName) || _Is1500(typeName) || bIncludeLegacyPlcs){
				foreach(DeviceItem item in device.DeviceItems){
					if(item.GetAttribute("TypeName").ToString().ToUpper().StartsWith("CPU ")){
						string name = item.Name;
						Logging.Log(1, "Found PLC name={0}", name);
						if(name.Contains(".")){
							// A name that contains a dot is quoted so the dot-separated path stays
							// unambiguous, e.g. "A.B" becomes "\"A.B\"".
							name = "\"" + name + "\"";
							}
						// Dictionary.Add throws if two PLCs produce the same path key.
						plcs.Add(string.Concat(path, name), new PlcInfo(item, typeName, _GetAllConnections(item)));
						}
					}
				}
			}
		catch(EngineeringNotSupportedException){
			// When the API raises this exception for a device, that device is skipped and the scan
			// moves on to the next one.
			continue;
			}
		}
}
internal static void _GetAllPlcs(DeviceUserGroupComposition deviceUserGroupComposition, string path, Dictionary<string, PlcInfo> plcs, bool bIncludeLegacyPlcs){
	string name;
	foreach(DeviceUserGroup group in deviceUserGroupComposition){
		name = group.Name;
		if(name.Contains(".")){
			name = "\"" + name + "\"";
			}
		// Recursion extends the prefix, so a CPU in group G2 inside G1 is keyed "G1.G2.<cpu>".
		_GetAllPlcs(group.Devices, path + name + ".", plcs, bIncludeLegacyPlcs);
		_GetAllPlcs(group.Groups, path + name + ".", plcs, bIncludeLegacyPlcs);
		}
}
internal static PlcSoftware _GetPlcSoftware(DeviceItem cpuItem){
	SoftwareContainer container = cpuItem.GetService<SoftwareContainer>();
	// The exact-type check rejects any subclass of PlcSoftware, returning null just as for a
	// missing container.
	return container != null && (container.Software.GetType() == typeof(PlcSoftware)) ? container.Software as PlcSoftware : null;
}
internal static string _GetTempFileName(string ext){
	Guid guid = Guid.NewGuid();
	string fileName;
	fileName = string.Concat("autospy_", guid.ToString());
	if(!string.IsNullOrEmpty(ext)){
		// ChangeExtension inserts the dot if ext lacks one; "xml" gives autospy_<guid>.xml.
		fileName = Path.ChangeExtension(fileName, ext);
		}
	return Path.Combine(Path.GetTempPath(), fileName);
}
internal static string _ConcatErrors(CompilerResultMessageComposition messages, int skipLast){
	string result;
	int index;
	CompilerResultMessage message;
	result = "";
	index = 0;
	// skipLast drops trailing top-level messages: Count 3 with skipLast 1 visits indices 0 and 1.
	// Nested levels are always read in full.
	if(0 < messages.Count - skipLast){
		do {
			message = messages[index];
			if(!string.IsNullOrWhiteSpace(message.Description) && message.State == CompilerResultState.Error){
				result = string.Concat(result, string.Concat(message.Description, '\n'));
				}
			// Child messages are searched even when the parent is not an error.
			result = string.Concat(result, _ConcatErrors(message.Messages, 0));
			index++;
			}
		while(index < messages.Count - skipLast);
		}
	return result;
}
internal static int GoOfflineAll(){
	Dictionary<string, PlcInfo> plcs;
	TiaSession session;
	OnlineProvider onlineProvider;
	try {
		session = GlobalObjects.s_Session;
		if(session == null){
			return -2147483634;
			}
		plcs = new Dictionary<string, PlcInfo>();
		// Only the first project is used; if there is none, the indexer throws and the catch
		// returns its HResult.
		_GetAllPlcs(session._TiaPortal.Projects[0].Devices, "", plcs, true);
		_GetAllPlcs(session._TiaPortal.Projects[0].DeviceGroups, "", plcs, true);
		foreach(PlcInfo plc in plcs.Values){
			onlineProvider = plc._CpuDeviceItem.GetService<OnlineProvider>();
			if(onlineProvider != null){
				onlineProvider.GoOffline();
				}
			}
		return 0;
		}
	catch(Exception ex){
		_SetLastTiaError(ex.Message);
		return ex.HResult;
		}
}
internal static void _PostConfigureDownload(DownloadConfiguration downloadCfg){
	// Only logs the configuration; no download option is changed here.
	Logging.Log(1, "PostConfigureDownload: {0}", downloadCfg);
}
internal static string _ConcatMessages(DownloadResultMessageComposition messages){
	string result;
	int index;
	result = "";
	index = 0;
	if(0 < messages.Count){
		do {
			DownloadResultMessage message = messages[index];
			// Unlike _ConcatErrors, no state filter applies: every non-blank message at any depth
			// is kept.
			if(!string.IsNullOrWhiteSpace(message.Message)){
				result = string.Concat(result, string.Concat(message.Message, '\n'));
				}
			result = string.Concat(result, _ConcatMessages(message.Messages));
			index++;
			}
		while(index < messages.Count);
		}
	return result;
}
}
