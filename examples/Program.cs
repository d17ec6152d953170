// Example: lists the coordinate system groups of a dictionary directory and converts a point.
// Usage: CSMapExample <dictionary directory> [<from system> <to system> <x> <y>]
using System;
using System.Globalization;
using CSMap;

if (args.Length < 1)
{
    Console.WriteLine("Usage: CSMapExample <dictionary directory> [<from system> <to system> <x> <y>]");
    return 1;
}
if (!CSMapNET.InitCSMap(args[0]))
{
    Console.WriteLine($"InitCSMap failed: {CSMapNET.ErrMsg()}");
    return 1;
}
foreach (GroupEntry group in CSMapNET.Groups.Values)
{
    Console.WriteLine($"{group.Name}: {group.Description}");
    foreach (SystemEntry system in group.Systems)
        Console.WriteLine($"    {system.KeyName,-12} {system.Description}");
}
if (args.Length >= 5)
{
    double[] coord = { double.Parse(args[3], CultureInfo.InvariantCulture), double.Parse(args[4], CultureInfo.InvariantCulture) };
    if (CSMapNET.Convert(args[1], args[2], ref coord))
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} ({2}) -> {3:F3} {4:F3} ({5})",
            args[3], args[4], args[1], coord[0], coord[1], args[2]));
    else
        Console.WriteLine($"Convert failed: {CSMapNET.ErrMsg()}");
}
return 0;
