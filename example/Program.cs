/*
 * Takes exactly one user id on the command line. Prints that user's sections from the system
 * connection set, then the project bill list from the project connection set.
 */
using System;

using Obvotra.RoadPay.Entitys.AttributeEntitys;
using Obvotra.RoadPay.Service.AttributesService;

namespace RoadPayExample
{
    /// <summary>
    /// 宿主示例：读取连接集合，创建属性服务，打印用户的作业标段和工程量清单
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // Any other number of arguments prints the usage line and exits with code 2 before the
            // manager is created.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: RoadPayExample.exe <user id>");
                Environment.Exit(2);
            }
            // the connection sets of App.config: project database and system database
            string setName = "RoadPay";
            string sysSetName = "RoadPaySys";
            AttributesManager manager = new AttributesManager();

            Console.WriteLine("Sections of " + args[0] + ":");
            // Each returned row is printed by its first two columns; a null result prints only the
            // heading.
            string[][] sects = manager.GetAllSect(sysSetName, args[0]);
            if (sects != null)
                foreach (string[] sect in sects)
                    Console.WriteLine("  " + sect[0] + "  " + sect[1]);

            Console.WriteLine("Project bill list:");
            // The same null guard applies here, so an empty or failed bill query leaves just the
            // heading printed.
            T_SysPrjListEntity[] bills = manager.GetPrjBill(setName);
            if (bills != null)
                foreach (T_SysPrjListEntity bill in bills)
                    Console.WriteLine("  " + bill.ChapterNo + "  " + bill.ListCode + "  " + bill.ListName + "  " + bill.ItemUnit);
        }
    }
}
