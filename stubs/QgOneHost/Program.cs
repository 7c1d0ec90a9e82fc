// Stand-in for the QgOne host, the test tool that runs the model, which is not to be had here.
// It calls each [TestMethod] of the model's [TestClass] types once, with every [Settable] argument
// created and its properties set from parameter.Property=Value pairs on the command line.
using System;
using System.Linq;
using System.Reflection;
using QgOne.Core;

namespace QgOneHost
{
    public static class Program
    {
        static int Main(string[] args)
        {
            int noOfFailed = 0;

            var methods = typeof(DateTimeTests.DateTimeTests).Assembly.GetTypes()
                .Where(t => t.IsDefined(typeof(TestClassAttribute)))
                .SelectMany(t => t.GetMethods())
                .Where(m => m.IsDefined(typeof(TestMethodAttribute)));

            foreach (var method in methods)
            {
                var parameters = method.GetParameters();
                var arguments = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    var type = parameters[i].ParameterType;
                    arguments[i] = Activator.CreateInstance(type);
                    foreach (var arg in args.Where(a => a.StartsWith(parameters[i].Name + ".")))
                    {
                        var nameValue = arg.Substring(parameters[i].Name.Length + 1).Split('=');
                        var pi = type.GetProperty(nameValue[0]);
                        pi.SetValue(arguments[i], pi.PropertyType.IsEnum
                            ? Enum.Parse(pi.PropertyType, nameValue[1])
                            : Convert.ChangeType(nameValue[1], pi.PropertyType));
                    }
                }

                try
                {
                    method.Invoke(null, arguments);
                    Console.WriteLine("{0}: passed", method.Name);
                }
                catch (TargetInvocationException e)
                {
                    noOfFailed++;
                    Console.WriteLine("{0}: failed: {1}", method.Name, e.InnerException.Message);
                }
            }

            return noOfFailed == 0 ? 0 : 1;
        }
    }
}
