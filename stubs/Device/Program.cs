// Stand-in for the phone: reads taps from standard input, one a line, and prints the screen.
var phone = new Device.Phone();
Console.Write(phone.Screen());
while (Console.ReadLine() is string line)
	Console.Write(phone.Do(line));
