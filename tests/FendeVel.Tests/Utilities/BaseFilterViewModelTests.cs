/*
 * Checks that a filter view model built over a folder of .flt files keeps only the files that
 * load, selects the requested one, and reports row edits through its callback. FilterBase and
 * Filter are test doubles. Loading reads FilterDirectoryPath/FileName plus the extension, throws
 * on the text "malformed", and otherwise makes one row per comma-separated name.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using FendeVel.Utilities.WPF.Templates.ViewModels.Base;
using Xunit;

namespace FendeVel.Tests.Utilities
{
    public class BaseFilterViewModelTests
    {
        public class FilterRow { public string Name { get; set; } }

        public class FilterBase
        {
            public static string SettingFileExtension = ".flt";
            public string FilterDirectoryPath { get; set; }
            public string FileName { get; set; }
            public ObservableCollection<FilterRow> Filters { get; set; } = new ObservableCollection<FilterRow>();

            public void LoadFilterFromFile()
            {
                var text = File.ReadAllText(Path.Combine(FilterDirectoryPath, FileName + SettingFileExtension));
                // Any file whose whole text is "malformed" throws here, and the test expects that
                // file to stay out of FiltersCollection.
                if (text == "malformed") throw new InvalidDataException("malformed filter");
                // "Hbar,Vpr" yields two rows, Hbar and Vpr; empty text would still give one row
                // with an empty name.
                Filters = new ObservableCollection<FilterRow>(text.Split(',').Select(n => new FilterRow { Name = n }));
            }
        }

        public class Filter : FilterBase { public static string SettingDirectoryPath; }

        [Fact]
        public void FiltersLoadPastAMalformedFile_AndTheirRowsReportChanges()
        {
            var dir = Path.Combine(Path.GetTempPath(), "fv-filters-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (var name in new[] { "a", "c", "d", "e" })
                File.WriteAllText(Path.Combine(dir, name + ".flt"), "malformed");
            File.WriteAllText(Path.Combine(dir, "b.flt"), "Hbar,Vpr");
            Filter.SettingDirectoryPath = dir;
            var changes = 0;

            var filters = new BaseFilterViewModel<Filter, FilterRow>("b", () => changes++);
            Assert.Equal(new[] { "b" }, filters.FiltersCollection.Select(f => f.FileName));
            Assert.Equal(new[] { "Hbar", "Vpr" }, filters.CurrentFilterViewModel.Filters.Select(r => r.Name));

            // Reset so that only the call made by AddElementToFilter is counted, not anything the
            // constructor triggered.
            changes = 0;
            filters.AddElementToFilter();
            Assert.Equal(1, changes);
            Directory.Delete(dir, true);
        }
    }
}
