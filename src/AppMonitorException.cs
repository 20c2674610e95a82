/*
 * Exception type with no message of its own and no data.
 */
using System;

public class AppMonitorException : Exception
{
  public AppMonitorException()
  {
  }
}
