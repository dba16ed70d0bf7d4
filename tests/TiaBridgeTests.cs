/*
 * Checks the bridge against hand-filled stub objects: helpers build stations, running processes
 * and compiler message trees, and each test sets the static process list, the session or
 * Console.Error before calling in. _Running swaps the process list and attaches, so later session
 * calls such as GoOfflineAll walk that test's project.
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
using Xunit;

// One class: the tests share static state, so they run one at a time.
public class TiaBridgeTests {
/// <summary>
/// Only the station's TypeName varies; the CPU is always "CPU x" and gets any services.
/// </summary>
private static Device _Station(string typeName, string cpuName, params object[] services){
	Device device = new Device { Attributes = { ["TypeName"] = typeName }, DeviceItems = { new DeviceItem { Name = cpuName, Attributes = { ["TypeName"] = "CPU x" } } } };
	device.DeviceItems[0].Services.AddRange(services);
	return device;
}
/// <summary>
/// Clearing the static list first leaves the given Id as the only match.
/// </summary>
private static TiaPortalProcess _Running(int id, params Project[] projects){
	TiaPortalProcess process = new TiaPortalProcess { Id = id };
	process.Portal.Projects.AddRange(projects);
	TiaPortal.Processes.Clear();
	TiaPortal.Processes.Add(process);
	TiaBridge.AttachToTiaPortal(id);
	return process;
}
private static CompilerResultMessage _Message(string text, CompilerResultState state, params CompilerResultMessage[] children){
	CompilerResultMessage message = new CompilerResultMessage { Description = text, State = state };
	message.Messages.AddRange(children);
	return message;
}
[Fact]
public void AttachByProcessId(){
	TiaPortalProcess process = _Running(7);
	Assert.Same(process.Portal, GlobalObjects.s_Session._TiaPortal);
	Assert.Equal(0, TiaBridge.AttachToTiaPortal(7));
	// -2147467259 is 0x80004005 as a signed int: no process has Id 8.
	Assert.Equal(-2147467259, TiaBridge.AttachToTiaPortal(8));
	// Scanning past process 7 for Id 9 hits the null entry and throws NullReferenceException; its
	// message is expected as the last error, with code 0x80004003.
	TiaPortal.Processes.Add(null);
	Assert.Equal(-2147467261, TiaBridge.AttachToTiaPortal(9));
	Assert.Equal(new NullReferenceException().Message, GlobalObjects.s_LastTiaError);
}
[Fact]
public void FindPlcsWithConnections(){
	OnlineProvider online = new OnlineProvider();
	online.Configuration.Modes.Add(new ConfigurationMode { Name = "PN", PcInterfaces = { new ConfigurationPcInterface { Name = "Eth", TargetInterfaces = { new ConfigurationTargetInterface { Name = "X1" } } } } });
	// The bare Device has no TypeName, so GetAttribute throws; the search must skip it and go on.
	Project project = new Project { Devices = { new Device(), _Station("S7-1500 A", "P15", online), _Station("ET 200SP B", "a.b"), _Station("S7-300 C", "P3") } };
	project.DeviceGroups.Add(new DeviceUserGroup { Name = "Group", Groups = { new DeviceUserGroup { Name = "Sub", Devices = { _Station("S7-1200 D", "PLC") } } } });
	Dictionary<string, PlcInfo> plcs = new Dictionary<string, PlcInfo>();
	TiaBridge._GetAllPlcs(project.Devices, "", plcs, false);
	TiaBridge._GetAllPlcs(project.DeviceGroups, "", plcs, false);
	// A dotted name is quoted, a grouped CPU is prefixed by its group path, and with false the
	// S7-300 station is left out.
	Assert.Equal(new[] { "P15", "\"a.b\"", "Group.Sub.PLC" }, plcs.Keys);
	Assert.Equal(new[] { "PN: Eth ➤ X1" }, plcs["P15"]._Connections.Keys);
	Assert.Empty(plcs["Group.Sub.PLC"]._Connections);
	// Adding the same keys again throws ArgumentException, as Dictionary.Add does for duplicates.
	Assert.Throws<ArgumentException>(() => TiaBridge._GetAllPlcs(project.Devices, "", plcs, false));
	plcs.Clear();
	TiaBridge._GetAllPlcs(project.Devices, "", plcs, true);
	Assert.Equal(new[] { "P15", "\"a.b\"", "P3" }, plcs.Keys);
}
[Fact]
public void GoOfflineAll(){
	GlobalObjects.s_Session = null;
	// No session gives -2147483634, that is 0x8000000E.
	Assert.Equal(-2147483634, TiaBridge.GoOfflineAll());
	OnlineProvider online1500 = new OnlineProvider();
	OnlineProvider online300 = new OnlineProvider();
	Project project = new Project { Devices = { _Station("S7-300 C", "P3", online300) } };
	project.DeviceGroups.Add(new DeviceUserGroup { Name = "G", Devices = { _Station("S7-1500 A", "P15", online1500) } });
	_Running(1, project);
	Assert.Equal(0, TiaBridge.GoOfflineAll());
	Assert.False(online1500.IsOnline || online300.IsOnline);
	_Running(2);
	// Cleared so that NotNull proves this call, on a process without a project, stored the error.
	GlobalObjects.s_LastTiaError = null;
	Assert.True(TiaBridge.GoOfflineAll() < 0);
	Assert.NotNull(GlobalObjects.s_LastTiaError);
}
[Fact]
public void HresultFromWin32(){
	// 5 maps to 0x80000000 | 0x70000 | 5 = 0x80070005; 0x80004005 is already an HRESULT and comes
	// back unchanged.
	Assert.Equal(unchecked((int)0x80070005), TiaBridge.HRESULT_FROM_WIN32(5));
	Assert.Equal(-2147467259, TiaBridge.HRESULT_FROM_WIN32(0x80004005));
}
[Fact]
public void GetPlcSoftware(){
	DeviceItem cpu = new DeviceItem();
	// Null without a SoftwareContainer, null for plain Software, and the same object for
	// PlcSoftware.
	Assert.Null(TiaBridge._GetPlcSoftware(cpu));
	SoftwareContainer container = new SoftwareContainer { Software = new Software() };
	cpu.Services.Add(container);
	Assert.Null(TiaBridge._GetPlcSoftware(cpu));
	container.Software = new PlcSoftware();
	Assert.Same(container.Software, TiaBridge._GetPlcSoftware(cpu));
}
[Fact]
public void ConcatErrors(){
	CompilerResultState error = CompilerResultState.Error;
	CompilerResultMessageComposition messages = _Message("", error, _Message("a", error, _Message("b", error)),
		_Message("w", CompilerResultState.Warning, _Message(" ", error), _Message("c", error)), _Message("last", error)).Messages;
	// The top level is [a, w, last]: with 1, errors a, b and c are kept depth first, while warning
	// w, blank " " and last are not; with 3, nothing is.
	Assert.Equal("a\nb\nc\n", TiaBridge._ConcatErrors(messages, 1));
	Assert.Equal("", TiaBridge._ConcatErrors(messages, 3));
}
[Fact]
public void ConcatMessages(){
	DownloadResultMessageComposition messages = new DownloadResultMessageComposition {
		new DownloadResultMessage { Message = "a", Messages = { new DownloadResultMessage { Message = " ", Messages = { new DownloadResultMessage { Message = "b" } } } } },
		new DownloadResultMessage { Message = "c" } };
	// The blank middle message is left out, but its child b still comes between a and c.
	Assert.Equal("a\nb\nc\n", TiaBridge._ConcatMessages(messages));
}
[Fact]
public void GetTempFileName(){
	string name = TiaBridge._GetTempFileName("txt");
	Assert.StartsWith(Path.GetTempPath(), name);
	Assert.Matches("^autospy_[0-9a-f-]{36}\\.txt$", Path.GetFileName(name));
	// An empty extension leaves no trailing dot.
	Assert.Matches("^autospy_[0-9a-f-]{36}$", Path.GetFileName(TiaBridge._GetTempFileName("")));
}
[Fact]
public void PostConfigureDownloadLogsOneLine(){
	TextWriter error = Console.Error;
	StringWriter log = new StringWriter();
	Console.SetError(log);
	TiaBridge._PostConfigureDownload(new DownloadConfiguration());
	Console.SetError(error);
	// A fresh DownloadConfiguration gives the same text because object.ToString returns the type
	// name.
	Assert.Equal("1 PostConfigureDownload: " + new DownloadConfiguration() + Environment.NewLine, log.ToString());
}
}
