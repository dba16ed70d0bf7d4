/*
 * Holds what the PLC search keeps for each PLC: its CPU device item, a type name, and its
 * connections keyed by "mode: PC interface ➤ target" text.
 */
using System.Collections.Generic;
using Siemens.Engineering.Connection;
using Siemens.Engineering.HW;

internal class PlcInfo {
internal DeviceItem _CpuDeviceItem;
internal string _TypeName;
internal Dictionary<string, ConfigurationTargetInterface> _Connections;
internal PlcInfo(DeviceItem cpuDeviceItem, string typeName, Dictionary<string, ConfigurationTargetInterface> connections){
	_CpuDeviceItem = cpuDeviceItem;
	_TypeName = typeName;
	_Connections = connections;
}
}
