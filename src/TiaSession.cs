/*
 * Holds the TiaPortal that AttachToTiaPortal connected to, for later calls.
 */
using Siemens.Engineering;

internal class TiaSession {
internal TiaPortal _TiaPortal;
}
