/*
 * Reports that an update lacks disk space, storing the required and available amounts passed to
 * the constructor. Every method and property here returns one of those two stored values
 * unchanged, so a catcher can read either amount after the throw.
 */
using System;

public class NotEnoughDiskSpaceException : Exception {
  /// <summary>
  /// Required amount, set only by the constructor.
  /// </summary>
  readonly long es;
  readonly long et;

  /// <summary>
  /// Both values are also formatted into the message, required first, then available.
  /// </summary>
  public NotEnoughDiskSpaceException(long requiredSpace, long availableSpace) : base(string.Format("Not enough disk space for the update. Required space [{0}], available space [{1}]", requiredSpace, availableSpace)) {
    es = requiredSpace;
    et = availableSpace;
  }

  public long GetRequiredSpace() {
    return es;
  }

  public long GetAvailableSpace() {
    return et;
  }
  /// <summary>
  /// Like the other available-amount accessors, returns the value stored at construction, not a
  /// fresh reading.
  /// </summary>
  public long GetAvailableBytes() {
    return et;
  }
  public long GetSpaceAvailable() {
    return et;
  }
  public long AvailableSpace { get { return et; } }
  public long GetRequiredBytes() {
    return es;
  }
  public long GetFreeSpace() {
    return et;
  }
  public long GetFreeBytes() {
    return et;
  }
  public long GetSpaceRequired() {
    return es;
  }
  public long GetAvailableSize() {
    return et;
  }
  public long GetNeededSpace() {
    return es;
  }
  public long GetNeededBytes() {
    return es;
  }
  public long RequiredSpace { get { return es; } }
  public long GetRequiredSize() {
    return es;
  }
  public long GetAvailableDiskSpace() {
    return et;
  }
  public long GetRequiredDiskSpace() {
    return es;
  }
  public long GetMinimumSpace() {
    return es;
  }
  public long GetSpaceFree() {
    return et;
  }
  public long GetSpaceNeeded() {
    return es;
  }
}
