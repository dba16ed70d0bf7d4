internal static class GlobalObjects {
// The session of the last AttachToTiaPortal, read by GoOfflineAll.
internal static TiaSession s_Session;
// The message of the last failure that was reported by HRESULT.
internal static string s_LastTiaError;
}
