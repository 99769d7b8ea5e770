/*
 * Pairs a DateTime with a byte array; struct copies share the same array.
 */
using System;

#nullable disable
internal struct TimedPayload
{
  public DateTime Timestamp;
  public byte[] Data;
}
