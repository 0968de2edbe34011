/*
 * Tells process plates apart from spot plates in a separation.
 */
namespace VelvaZa.Color;

public enum PlateKind { Process, Spot }
