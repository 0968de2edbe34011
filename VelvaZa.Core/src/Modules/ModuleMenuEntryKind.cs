/*
 * Names the four kinds an entry in the module menu can take.
 */
namespace VelvaZa.Core.Modules;

public enum ModuleMenuEntryKind { Toggle, Separator, Open, CoreList }
