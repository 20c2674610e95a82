/*
 * Exception type with only a parameterless constructor and no data.
 */
using System;

public class UpdaterException : Exception {
  public UpdaterException() {
  }
}
