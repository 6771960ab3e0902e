// Stand-in for the phone (see README.md): each line read is the x:Name of the element to tap;
// an empty line or the end of input closes the app.
using System;
using PhoneHost;

var phone = new Phone();
phone.Start();
Console.WriteLine(phone.Screen());
string line;
while (!string.IsNullOrEmpty(line = Console.ReadLine()?.Trim()))
{
    if (phone.Tap(line))
        Console.WriteLine(phone.Screen());
}
phone.Close();
