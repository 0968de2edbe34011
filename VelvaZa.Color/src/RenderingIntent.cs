/*
 * Lists the four standard ICC rendering intents used in color conversion.
 */
namespace VelvaZa.Color;

public enum RenderingIntent { Perceptual, RelativeColorimetric, Saturation, AbsoluteColorimetric }
