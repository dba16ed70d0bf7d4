internal static partial class TiaBridge {
// Keeps the message, so that a caller that got a failing HRESULT can read why.
internal static void _SetLastTiaError(string message){
	GlobalObjects.s_LastTiaError = message;
}
}
