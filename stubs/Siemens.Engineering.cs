// A plain stand-in for TIA Portal's Openness API (Siemens.Engineering.dll): only what src/ uses, as
// public fields and lists that a program fills in place of a running TIA Portal.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Engineering.Connection;
using Siemens.Engineering.HW;

namespace Siemens.Engineering {
public class TiaPortal {
public static List<TiaPortalProcess> Processes = new List<TiaPortalProcess>();
public List<Project> Projects = new List<Project>();
/// <summary>
/// Returns the hand-filled Processes list itself, where the real call reports the TIA Portal
/// instances running on the machine.
/// </summary>
public static IList<TiaPortalProcess> GetProcesses(){
	return Processes;
}
}
public class TiaPortalProcess {
public int Id;
public TiaPortal Portal = new TiaPortal();
/// <summary>
/// Only hands back the stored Portal; the real Attach connects to the running process.
/// </summary>
public TiaPortal Attach(){
	return Portal;
}
}
public class Project {
public DeviceComposition Devices = new DeviceComposition();
public DeviceUserGroupComposition DeviceGroups = new DeviceUserGroupComposition();
}
public class EngineeringObject {
public Dictionary<string, object> Attributes = new Dictionary<string, object>();
public object GetAttribute(string name){
	object value;
	if(!Attributes.TryGetValue(name, out value)){
		throw new EngineeringNotSupportedException(name);
		}
	return value;
}
}
public class EngineeringNotSupportedException : Exception {
public EngineeringNotSupportedException(string message) : base(message){
}
}
}
namespace Siemens.Engineering.HW {
public class Device : EngineeringObject {
public List<DeviceItem> DeviceItems = new List<DeviceItem>();
}
public class DeviceItem : EngineeringObject {
public string Name;
public List<object> Services = new List<object>();
public T GetService<T>() where T : class {
	return Services.OfType<T>().FirstOrDefault();
}
}
public class DeviceComposition : List<Device> {
}
public class DeviceUserGroup {
public string Name;
public DeviceComposition Devices = new DeviceComposition();
public DeviceUserGroupComposition Groups = new DeviceUserGroupComposition();
}
public class DeviceUserGroupComposition : List<DeviceUserGroup> {
}
}
namespace Siemens.Engineering.HW.Features {
public class SoftwareContainer {
public Siemens.Engineering.SW.Software Software;
}
}
namespace Siemens.Engineering.SW {
public class Software {
}
public class PlcSoftware : Software {
}
}
namespace Siemens.Engineering.Online {
public class OnlineProvider {
public ConnectionConfiguration Configuration = new ConnectionConfiguration();
/// <summary>
/// A new provider starts online here, and GoOffline only clears the flag; the real provider reports
/// the actual connection state.
/// </summary>
public bool IsOnline = true;
public void GoOffline(){
	IsOnline = false;
}
}
}
namespace Siemens.Engineering.Connection {
public class ConnectionConfiguration {
public List<ConfigurationMode> Modes = new List<ConfigurationMode>();
}
public class ConfigurationMode {
public string Name;
public List<ConfigurationPcInterface> PcInterfaces = new List<ConfigurationPcInterface>();
}
public class ConfigurationPcInterface {
public string Name;
public List<ConfigurationTargetInterface> TargetInterfaces = new List<ConfigurationTargetInterface>();
}
public class ConfigurationTargetInterface {
public string Name;
}
}
namespace Siemens.Engineering.Compiler {
public enum CompilerResultState {
	Success, Warning, Error
}
public class CompilerResultMessage {
public string Description;
public CompilerResultState State;
public CompilerResultMessageComposition Messages = new CompilerResultMessageComposition();
}
public class CompilerResultMessageComposition : List<CompilerResultMessage> {
}
}
namespace Siemens.Engineering.Download {
public class DownloadResultMessage {
public string Message;
public DownloadResultMessageComposition Messages = new DownloadResultMessageComposition();
}
public class DownloadResultMessageComposition : List<DownloadResultMessage> {
}
}
namespace Siemens.Engineering.Download.Configurations {
public class DownloadConfiguration {
}
}
