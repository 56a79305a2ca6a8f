/*
 * Defines one application message kind, PossiblyDisallowEdits, as an enum value.
 */
namespace BizRules.Client.Wpf {
    public enum AppMessageType {
        PossiblyDisallowEdits,
    }
}
