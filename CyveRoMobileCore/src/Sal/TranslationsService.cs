using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// The texts of the screens, one per Label, kept in the Translation table under the label's
    /// name. The back office sends those of the user's language at sign-in; before that, on the
    /// first launch, the texts shipped with the core in the default language are put in the
    /// table. A label without text shows its name.
    /// </summary>
    public class TranslationsService : TemplateService<Translation>, ITranslationsService
    {
        private readonly IDBService dbService;
        private readonly IEmbeddedContentReader embeddedContentReader;
        private readonly IMainSettings settings;
        private Dictionary<string, string> labels = new Dictionary<string, string>();

        public TranslationsService(IDBService db, IBackOfficeComFactory boComFact, ISyncService<Translation> syncService,
            IBackOfficeComparisonService<Translation> backOfficeComparisonService, IEmbeddedContentReader embeddedContentReader, IMainSettings settings)
            : base(db, boComFact, syncService, backOfficeComparisonService)
        {
            dbService = db;
            this.embeddedContentReader = embeddedContentReader;
            this.settings = settings;
        }

        public string GetLabel(Label code)
        {
            var name = code.ToString();
            return labels.TryGetValue(name, out var text) ? text : name;
        }

        /// <summary>
        /// Replaces the stored texts with the ones shipped for the default language.
        /// </summary>
        public async Task InitTranslationsAsync()
        {
            var translations = await ReadShippedTranslationsAsync(settings.DefaultLang.Id);
            await dbService.DeleteAllAsync<Translation>();
            await dbService.SaveItemsAsync(translations);
            SetLabels(translations);
        }

        public async Task LoadTranslationsAsync()
        {
            SetLabels(await GetItemsAsync());
        }

        /// <summary>
        /// Stores the texts the back office sends and shows them at once. Callers reach it through
        /// ITranslationsService, which this class implements again, so it takes the place of the
        /// base class's sync.
        /// </summary>
        public new async Task SyncItemsAsync()
        {
            await base.SyncItemsAsync();
            await LoadTranslationsAsync();
        }

        public async Task UpdateTranslationsAsync()
        {
            await SyncItemsAsync();
        }

        /// <summary>
        /// The shipped file "Translations.&lt;language&gt;.txt" holds one "Label=text" line per
        /// label.
        /// </summary>
        private async Task<List<Translation>> ReadShippedTranslationsAsync(string language)
        {
            var assembly = GetType().Assembly;
            var fileName = embeddedContentReader.GetFilesFromAssembly(assembly, new Regex(@"\.Translations\." + Regex.Escape(language) + @"\.txt$")).First();
            string text;
            using (var stream = embeddedContentReader.GetEmbeddedResourceStream(assembly, fileName))
            using (var reader = new StreamReader(stream))
            {
                text = await reader.ReadToEndAsync();
            }

            return text.Split('\n')
                .Select(x => x.Trim('\r'))
                .Where(x => x.Contains('='))
                .Select(x => new Translation { Id = x.Substring(0, x.IndexOf('=')), Value = x.Substring(x.IndexOf('=') + 1) })
                .ToList();
        }

        private void SetLabels(IEnumerable<Translation> translations)
        {
            labels = translations
                .Where(x => !string.IsNullOrEmpty(x.Id))
                .GroupBy(x => x.Id)
                .ToDictionary(x => x.Key, x => x.First().Value);
        }
    }
}
