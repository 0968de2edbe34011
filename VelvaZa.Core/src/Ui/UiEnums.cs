/*
 * UI option sets: workspaces, rotate menu entries, reveal targets, page turns and answers when
 * closing a document.
 */
namespace VelvaZa.Core.Ui;

public enum Workspace { Document, Impose, Stickers, Numbering }

public enum RotateEntryKind { Current, Selected, All, Separator, Undo }

public enum RevealKind { None, File, Folder }

/// <summary>A turn, valued in degrees clockwise.</summary>
public enum PageTurn { Clockwise = 90, HalfTurn = 180, CounterClockwise = 270 }

public enum CloseAnswer { Save, DontSave, Cancel }
