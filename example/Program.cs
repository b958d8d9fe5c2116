/*
 * Builds a workbook with one sheet holding a header row and two data rows, saves it as a file in
 * the temp folder, then loads every sheet back from that file and prints each row's index and its
 * first three cells as text.
 */
using System;
using System.IO;
using GallaVia.Excel;

namespace GallaVia.Example
{
    /// <summary>
    /// Writes a small workbook, saves it, loads it back and prints its values.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var path = Path.Combine(Path.GetTempPath(), "gallavia-example.xlsx");

            var workbook = new Workbook();
            var sheet = workbook.CreateSheet("Fruit");
            sheet.Get(0).SetNext("Name").SetNext("Price").SetNext("In stock");
            sheet.Get(1).SetNext("Apple").SetNext(0.5).SetNext(true);
            sheet.Get(2).SetNext("Pear").SetNext(0.75).SetNext(false);
            // The file must be written here before Load reads it below.
            workbook.Save(path);

            foreach (var loadedSheet in Workbook.Load(path))
            {
                Console.WriteLine($"Sheet {loadedSheet.Name}");
                foreach (var row in loadedSheet)
                {
                    row.Get(0, out string name);
                    row.Get(1, out string price);
                    row.Get(2, out string inStock);
                    Console.WriteLine($"{row.Index}: {name} | {price} | {inStock}");
                }
            }
        }
    }
}
