// Stand-in for the UnbiasedTime plugin: the device clock.
using System;

public class UnbiasedTime
{
    static UnbiasedTime instance;

    public static UnbiasedTime Instance { get { return instance ?? (instance = new UnbiasedTime()); } }

    public DateTime Now() { return DateTime.Now; }
}
