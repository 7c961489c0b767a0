/*
 * Keeps a per-level checklist of item drops in a WPF window and stores it in a plain text file of
 * bracketed level headers, each followed by "name = value" lines. On startup the constructor
 * writes a default file if none exists, parses it into the shared dropData map, and fills the
 * level list with each level's collected percentage. Selecting a level rebuilds the content area
 * as checkboxes grouped by rarity. The search box instead lists matching items across all levels.
 * Checkboxes created here send each toggle through UpdateDropData, which updates dropData,
 * rewrites the whole file and rebuilds the level list so that percentages and colors follow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Play_Legend_Checkliste
{
    public partial class App : Application
    { }

    public partial class MainWindow : Window
    {
        /// <summary>
        /// Outer key is the full header line with brackets, e.g. "[Ebene 1 - Baby Kaninchen]". The
        /// inner key is the item name including its rarity prefix, and the value is its checked
        /// state. File reading and writing, the level list, the level view and search all read or
        /// write this one map.
        /// </summary>
        private Dictionary<string, Dictionary<string, bool>> dropData;
        /// <summary>
        /// A relative path, so it resolves against the process's current working directory.
        /// </summary>
        private readonly string dropsFilePath = "Drops.txt";

        /// <summary>
        /// Order matters here. InitializeComponent must run before FillLevelsList uses
        /// levelListBox. The file must exist before it is read. dropData must be filled before
        /// FillLevelsList enumerates it.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // An existing file is never overwritten, so saved check states survive restarts; only
            // a missing file gets the all-false defaults.
            if (!File.Exists(dropsFilePath))
            {
                CreateDefaultDropsFile();
            }

            dropData = ReadDropDataFromFile(dropsFilePath);
            FillLevelsList();
        }

        private void LevelListBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // The null-conditional yields null when nothing is selected or the selection is not a
            // ListBoxItem. ContainsKey then renders only when the item's text is itself a
            // bracketed level key.
            var selectedLevel = (levelListBox.SelectedItem as ListBoxItem)?.Content.ToString();
            if (selectedLevel != null && dropData.ContainsKey(selectedLevel))
            {
                UpdateContentTextBlock(selectedLevel);
            }
        }

        /// <summary>
        /// Writes the starting checklist of twelve level sections with every item set to false. It
        /// uses the same format that ReadDropDataFromFile parses and SaveDropDataToFile writes.
        /// </summary>
        private void CreateDefaultDropsFile()
        {
            // The parenthesized rarity marker is part of each item name, and GetRarity and the
            // label stripping in UpdateContentTextBlock(string) read it back from there. Blank
            // lines only aid reading, because the parser skips them.
            File.WriteAllText(dropsFilePath, @"[Ebene 1 - Baby Kaninchen]
(Legendär) Donnerkraft-Halbschuhe = false
(Legendär) Aurora-Flügelhülle = false
(Legendär) Band des Heldens = false
(Legendär) Kristalltretter = false
(Legendär) Sternenflug = false
(Legendär) Azurblitz = false
(Episch) Flammenfederschutzhandschuhe = false
(Episch) Glanzlicht-Lederhose = false
(Episch) Seelenschlinger = false
(Selten) Nietenverstärkter Brustharnisch = false
(Selten) Makellose Schulterpolster = false
(Selten) Stählerner Handhandschuh = false
(Selten) Klassische Lederschulterpolster = false
(Außergewöhnlich) Traditionelle Lederhandhaube = false
(Außergewöhnlich) Unprätentiöse Lederpantalon = false
(Außergewöhnlich) Schlichte Lederleggins = false
(Außergewöhnlich) Leichte Lederschützer = false
(Außergewöhnlich) Eisenhalskette = false
(Außergewöhnlich) Klassische Lederschultern = false
(Gewöhnlich) Schlichte Lederhandrüstung = false
(Gewöhnlich) Anfänger Hacke = false
(Gewöhnlich) Holzspitzhacke = false
(Gewöhnlich) Holzaxt = false

[Ebene 2 - Baby Hühner]
(Legendär) Mitternachts Beinschützer = false
(Legendär) Mondschatten-Lederschutz = false
(Legendär) Donnerkraft-Ledergürtel = false
(Legendär) Sternlicht Brustplatte = false
(Legendär) Nebelverhangene Lederschultern = false
(Legendär) Atherischer Lederriemen = false
(Episch) Sternenstahl Leggings = false
(Episch) Inferno Klinge = false
(Selten) Stählernder Panzer = false
(Selten) Holzspitzhacke = false
(Selten) Hochlandringe = false
(Selten) Königsklinge = false
(Außergewöhnlich) Klassische Lederschultern = false
(Außergewöhnlich) Geprägte Panzerschultern = false
(Außergewöhnlich) Armbrust des Jägermanns = false
(Außergewöhnlich) Panzerschuppentretter = false
(Außergewöhnlich) Präzisionsstahl = false
(Außergewöhnlich) Harpyienstachel = false
(Gewöhnlich) Minimalistisches Lederband = false
(Gewöhnlich) Natürliche Legederleggings = false
(Gewöhnlich) Gebeulte Stahlbeinkleider = false
(Gewöhnlich) Altes Spaltbeil = false

[Ebene 3 - Baby Schwein]
(Legendär) Titanumhüllte Lederfinger = false
(Legendär) Drachenlederhandschuhe = false
(Legendär) Aurora-Flügelriemen = false
(Legendär) Majestic.Cactus.Hoe = false
(Legendär) Phönixflügelläufer = false
(Legendär) Vampirsäbel = false
(Episch) Dämmerstahl Panzerhandschuhe = false
(Episch) Drachenherzhalskette = false
(Episch) Steinwurzstampfer = false
(Episch) Holzspitzhacke = false
(Episch) Diamantgewebte Beinkleider = false
(Selten) Schlichte Lederschulterhaube = false
(Selten) Eisenverstärkter Helmschutz = false
(Außergewöhnlich) Klare Lederschulterpolster = false
(Außergewöhnlich) Imperiale Plattentretter = false
(Außergewöhnlich) Bauchstecher = false
(Gewöhnlich) Brüchiger Langbogen = false
(Gewöhnlich) Rostiges Kriegsbeil = false
(Gewöhnlich) Lässige Lederschale = false
(Gewöhnlich) Kupferring = false

[Ebene 4 - Baby Schaf]
(Legendär) Göttliche Lederhandhaube = false
(Episch) Stählernde Stiefel des Mutes = false
(Episch) Mondsichel-Bodengrabber = false
(Episch) Xardos letzter Wille = false
(Episch) Roter Ledergürtel = false
(Episch) Kältebringer = false
(Episch) Seelenbohrer = false
(Episch) Drachenzahn = false
(Episch) Infernospalter = false
(Selten) Klassische Trekkingsandalen = false
(Selten) Kurzbogen des Drachentöters = false
(Selten) Klassische Lederpantalon = false
(Selten) Freigiebiger Langbogen = false
(Selten) Fichtenstecher = false
(Selten) Riffaxt = false
(Außergewöhnlich) Stahlfunkenwerfer = false
(Außergewöhnlich) Stahlbeinschützer = false
(Außergewöhnlich) Fährtenbogen = false
(Außergewöhnlich) Präzise Axt = false
(Gewöhnlich) Leichte Armbrust = false
(Gewöhnlich) Kadettenarmbrust = false
(Gewöhnlich) Holzspitzhacke = false

[Ebene 5 - Baby Kuh]
(Legendär) Titanumhüllter Lederkopfschutz = false
(Legendär) Sternenflug = false
(Legendär) Dunkelmond Helmvisier = false
(Legendär) Drachenschuppen Kriegsbrustplatte = false
(Legendär) Mitternachts Brustpanzer = false
(Episch) Obsidianschuppen Brustpanzer = false
(Episch) Stahltretter der Tapferkeit = false
(Episch) Saphierumhüllte Feldhacke = false
(Episch) Glanzlicht-Lederhandhaube = false
(Episch) Eisenballastsabatons = false
(Episch) Holzspitzhacke = false
(Selten) Ritterliche Handhaube = false
(Selten) Ring der Stärke = false
(Selten) Duell Klinge = false
(Außergewöhnlich) Schlichte Lederschulterumhänge = false
(Außergewöhnlich) Magieerfüllter Kopfpanzer = false
(Außergewöhnlich) Robuster Feldfurcher = false
(Außergewöhnlich) Adeptenbogen = false
(Gewöhnlich) Abgenutzer Stahlpanzergurt = false
(Gewöhnlich) Plattenbeinschützer = false
(Gewöhnlich) Abgenutze Armbrust = false

[Ebene 6 - Baby Pferd]
(Legendär) Nebelverhangene Lederhandschuhe = false
(Legendär) Nebelverhangener Ledergürtel = false
(Legendär) Mithrilstahl Handrüstung = false
(Legendär) Lichtschuss = false
(Episch) Mondsichel Gürtel = false
(Episch) Sengende Flammenschleuder = false
(Episch) Amulett der Geisterträne = false
(Selten) Klarer Ledergürtel = false
(Selten) Ritterliche Brustplatte = false
(Selten) Zweckmäßige Lederfinger = false
(Selten) Halskette der Präzision = false
(Selten) Drachenauge = false
(Außergewöhnlich) Schlichte Lederhaube = false
(Außergewöhnlich) Schmerzreperierarmbrus = false
(Außergewöhnlich) Eisiges Amulett = false
(Gewöhnlich) Solide Plattenrüstung = false
(Gewöhnlich) Bequemer Ledestreifen = false
(Gewöhnlich) Solide Panzerhandschuhe = false

[Ebene 7 - Baby Esel]
(Legendär) Kristallklare Lederhandrüstung = false
(Legendär) Holzspitzhacke = false
(Episch) Sonnengewobener Kriegsharnisch = false
(Episch) Glanzlicht-Lederhandhaube = false
(Episch) Glanzvolle Lederpanzerung = false
(Episch) Drachenstahlstiefel = false
(Episch) Höllischer Kriegsbogen = false
(Episch) Medaillon des Blutzorns = false
(Episch) Titanstahl Wurzelbrecher = false
(Selten) Natürliche Lederfinger = false
(Selten) Antike Lederstrap = false
(Selten) Nietenverstärkte Plattenstiefel = false
(Selten) Korallenbogen = false
(Außergewöhnlich) Runenverzierte Beinkleider = false

[Ebene 8 - Baby Lama]
(Legendär) Blitzzorn (Axt) = false
(Legendär) Nekromantenblick (Armbrust) = false
(Episch) Auge der Flammen = false
(Episch) Mondsichel Panzerharnisch = false
(Episch) Dämmerungsflug-Lederhaube = false
(Selten) Splittermal = false
(Selten) Nietenverstärkter Helmpanzer = false
(Selten) Blutrünstiger Helmpanzer = false
(Selten) Minimalistische Lederhandrüstung = false
(Selten) Lederstrap = false
(Selten) Makelloser Helmschutz = false
(Selten) Blutrünstige Brustplatte = false
(Außergewöhnlich) Magieerfüllte Stahlhandschuhe = false
(Außergewöhnlich) Kriegsherren Panzergürtel = false
(Außergewöhnlich) Schädelring = false
(Außergewöhnlich) Klare Lederhülle = false
(Außergewöhnlich) Thorium Beinschützer = false
(Gewöhnlich) Zweckmäßige Wildlederstiefel = false
(Gewöhnlich) Stumpfes Beil = false

[Ebene 9 - Baby Kamel]
(Legendär) Mitternachts Handpanzer = false
(Legendär) Titanen Entzweier = false
(Legendär) Arkanstahl Helmschutz = false
(Episch) Blutmond = false
(Episch) Flammentreter = false
(Episch) Saphirumhüllte Beinschützer = false
(Episch) Dämonen Talisman = false
(Episch) Dämmerungsflug Lederhaube = false
(Episch) Schneewind = false
(Episch) Anhänger des Todesblick = false
(Selten) Wallwacht Kopfschutz = false
(Selten) Flora Handhaube = false
(Selten) Holzspitzhacke = false
(Außergewöhnlich) Imperialer Plattengürtel = false
(Außergewöhnlich) Ledergürtel = false
(Außergewöhnlich) Schlichte Ledertretter = false
(Außergewöhnlich) Leichte Lederschutzhandschuhe = false
(Gewöhnlich) Gediegene Lederschulterpolster = false
(Gewöhnlich) Verbeulte Plattenstiefel = false
(Gewöhnlich) Steinschwert = false
(Gewöhnlich) Lässiger Kopfschützer = false

[Ebene 10 - Baby Ozelot]
(Legendär) Angus Abzeichen der Dunkelheit = false
(Legendär) Arkanstahl Schulterhaube = false
(Legendär) Götterstahl Brustpanzer = false
(Episch) Ocelotzahn = false
(Episch) Klinge der Wallwach = false
(Episch) Saphirumhüllte Panzerfinger = false
(Episch) Raimondos Anhänger = false
(Episch) Rubinrote Kriegshandschuhe = false
(Episch) Mondblick-Lederschutz = false
(Episch) Abyssalwächter = false
(Episch) Sonnengewobene Kriegshose = false
(Außergewöhnlich) Adeptenaxt = false
(Außergewöhnlich) Klassischer Lederfinger = false
(Außergewöhnlich) Panzerschuppen Gürtel = false
(Außergewöhnlich) Schlichtes Lederband = false
(Gewöhnlich) Schlichter Lederhelm = false
(Gewöhnlich) Robuster Plattenhelm = false
(Gewöhnlich) Verbeulte Axt = false
(Gewöhnlich) Schmierige Plattenstiefel = false
(Gewöhnlich) Kurzbogen = false

[Ebene 11 - Baby Ziege]
(Legendär) Halskette der Macht = false
(Episch) Sonnengewobener Kriegsgürtel = false
(Episch) Saphirumhüllter Gürtel = false
(Episch) Flammenfederschutz = false
(Episch) Dämmerungsflug-Lederhose = false
(Selten) Kopfschuss = false
(Selten) Bequeme Lederpanzerung = false
(Selten) Zweckmäßige Ledergamaschen = false
(Außergewöhnlich) Blutbolzenarmbrust = false
(Außergewöhnlich) Traditionelle Lederkappe = false
(Gewöhnlich) Laminierter Bogen = false
(Gewöhnlich) Kurzschwert = false
[Ebene 12 - Baby Fuchs]
(Legendär) Drachenzorn = false
(Legendär) Drachenschuppen Kriegshosen = false
(Legendär) Lichtschild - Lederhandhaube = false
(Legendär) Todbringer = false
(Episch) Brise - Lederhaube = false
(Episch) Diamantgewebte Schulterhaube = false
(Episch) Schuppenschwert = false
(Selten) Hauer der Dorkahn = false
(Außergewöhnlich) Thorium Handpanzerh = false
(Außergewöhnlich) Zorn der Wallwacht = false
(Außergewöhnlich) Traditioneller Ledergürtel = false
(Außergewöhnlich) Bequemer Kopfschutz = false
(Außergewöhnlich) Kriegsherrn Beinschützer = false
(Außergewöhnlich) Sengender Langbogen = false
(Außergewöhnlich) Imperialer Schulterpanzer = false
(Außergewöhnlich) Leichter Kopfpanzer = false
(Außergewöhnlich) Magieerfüllter Stahlgürtel = false
(Gewöhnlich) Zerschmetterer Langbogen = false
(Gewöhnlich) Gebeulte Plattenrüstung = false
(Gewöhnlich) Schlammiger Talisman = false
");
        }

        /// <summary>
        /// Parses the checklist line by line into a fresh map. Header lines open a section, and
        /// "name = value" lines fill the most recently opened one.
        /// </summary>
        private Dictionary<string, Dictionary<string, bool>> ReadDropDataFromFile(string filePath)
        {
            Dictionary<string, Dictionary<string, bool>> dropData = new Dictionary<string, Dictionary<string, bool>>();

            string[] lines = File.ReadAllLines(filePath);
            // Stays null until the first header, so item lines before any header are dropped.
            string currentLevel = null;

            foreach (var line in lines)
            {
                // A header must start with '[' and end with ']' exactly, with no surrounding
                // spaces, and the brackets stay in the key. A repeated header replaces that
                // section's earlier items with an empty dictionary.
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    currentLevel = line;
                    dropData[currentLevel] = new Dictionary<string, bool>();
                }
                else if (currentLevel != null && !string.IsNullOrWhiteSpace(line))
                {
                    // Lines without '=' or with more than one are skipped silently. Example:
                    // "(Episch) Inferno Klinge = false" splits into two parts, which are trimmed
                    // to the key "(Episch) Inferno Klinge" and the value false.
                    var parts = line.Split('=');
                    if (parts.Length == 2)
                    {
                        var itemName = parts[0].Trim();
                        // bool.Parse accepts "true"/"false" in any letter case, so the
                        // "True"/"False" written by SaveDropDataToFile loads back. Any other value
                        // throws FormatException, which propagates out of the constructor.
                        var isDropped = bool.Parse(parts[1].Trim());
                        // If an item name repeats within a section, the last value wins.
                        dropData[currentLevel][itemName] = isDropped;
                    }
                }
            }

            return dropData;
        }
        /// <summary>
        /// Both check events re-render the content through the parameterless
        /// UpdateContentTextBlock.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            UpdateContentTextBlock();
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdateContentTextBlock();
        }

        /// <summary>
        /// Rebuilds the content area from list box entries that are CheckBox controls and checked.
        /// For each one it writes a gray bold header, then one indented line per entry of that
        /// level. Each entry's text is used directly as a dropData key.
        /// </summary>
        private void UpdateContentTextBlock()
        {
            // Assigning Text replaces all existing inlines, which clears the previous render.
            contentTextBlock.Text = "";

            foreach (var item in levelListBox.Items.OfType<CheckBox>())
            {
                if (item.IsChecked == true)
                {
                    var level = item.Content.ToString();

                    contentTextBlock.Inlines.Add(new Run($"[{level}]")
                    {
                        FontWeight = FontWeights.Bold,
                        Foreground = Brushes.Gray,
                    });
                    contentTextBlock.Inlines.Add("\n");

                    var items = dropData[level];
                    foreach (var itemEntry in items)
                    {
                        // Passing the pair's text works for GetRarity because that method only
                        // searches for the marker as a substring.
                        var rarity = GetRarity(itemEntry.ToString());

                        var itemTextBlock = new TextBlock
                        {
                            Text = $"({rarity}) {itemEntry}",
                            Margin = new Thickness(15, 0, 0, 0)
                        };

                        itemTextBlock.Foreground = GetRarityColor(rarity);

                        // The inline collection wraps the TextBlock in an InlineUIContainer so it
                        // sits in the text flow, and the following "\n" ends its line.
                        contentTextBlock.Inlines.Add(itemTextBlock);
                        contentTextBlock.Inlines.Add("\n");
                    }
                }
            }
        }

        /// <summary>
        /// Adds one bold, hand-cursor list entry per level, labelled with its name and completion
        /// percentage and colored by progress.
        /// </summary>
        private void FillLevelsList()
        {
            foreach (var level in dropData.Keys)
            {
                // Brackets are removed only for display; the Selected lambda below keeps the
                // bracketed key for lookups.
                var levelText = level.Replace("[", "").Replace("]", "");

                int droppedItems = dropData[level].Count(item => item.Value); 
                int totalItems = dropData[level].Count;
                // Uses Math.Round's default banker's rounding. Example: 3 of 22 checked is 13.64,
                // which becomes 14, while 1 of 8 is exactly 12.5, which rounds to the even 12.
                int percentage = (int)Math.Round((double)droppedItems / totalItems * 100);

                var displayedContent = levelText; 

                if (percentage >= 0)
                {
                        // Example label: "Ebene 1 - Baby Kaninchen [14%]".
                        displayedContent += $" [{percentage}%]";
                }

                var levelItem = new ListBoxItem
                {
                    Content = displayedContent,
                    Cursor = Cursors.Hand,
                    FontWeight = FontWeights.Bold
                };

                levelItem.Foreground = GetColorBasedOnPercentage(percentage);

                // A foreach variable is fresh on each pass, so each lambda keeps its own level and
                // opens that level's section.
                levelItem.Selected += (sender, e) => ListBoxItem_Selected(sender, e, level);
                // Enter and leave swap the application-wide cursor override while the pointer is
                // over an entry.
                levelItem.MouseEnter += ListBoxItem_MouseEnter;
                levelItem.MouseLeave += ListBoxItem_MouseLeave;

                levelListBox.Items.Add(levelItem);
            }
        }
        /// <summary>
        /// Maps progress to eleven bands. Exactly 0 is red, each following band runs up to the next
        /// multiple of ten inclusive, and anything above 90 is dark olive green. Example: 14 fails
        /// the ≤10 check and matches ≤20, giving Orange; 10 gives DarkOrange and 100 gives
        /// DarkOliveGreen.
        /// </summary>
        private Brush GetColorBasedOnPercentage(int percentage)
        {
            if (percentage == 0)
            {
                return Brushes.Red;
            }
            else if (percentage <= 10)
            {
                return Brushes.DarkOrange;
            }
            else if (percentage <= 20)
            {
                return Brushes.Orange;
            }
            else if (percentage <= 30)
            {
                return Brushes.DarkGoldenrod;
            }
            else if (percentage <= 40)
            {
                return Brushes.Gold;
            }
            else if (percentage <= 50)
            {
                return Brushes.Yellow;
            }
            else if (percentage <= 60)
            {
                return Brushes.GreenYellow;
            }
            else if (percentage <= 70)
            {
                return Brushes.LimeGreen;
            }
            else if (percentage <= 80)
            {
                return Brushes.Green;
            }
            else if (percentage <= 90)
            {
                return Brushes.DarkGreen;
            }
            else
            {
                return Brushes.DarkOliveGreen;
            }
        }

        /// <summary>
        /// Runs on every text change. An empty or whitespace-only box leaves the current content as
        /// it is, so clearing the box does not bring back a level view.
        /// </summary>
        private void SearchTextBox_TextChanged(object sender, RoutedEventArgs e)
        {
            // Lower-casing both this term and the item names in SearchItems makes the match
            // case-insensitive.
            string searchTerm = searchTextBox.Text.ToLower();

            if (!string.IsNullOrWhiteSpace(searchTerm))
            {
                SearchItems(searchTerm);
            }
            
        }

        /// <summary>
        /// Every level gets a gray header, even when none of its items match, followed by one
        /// checkbox per matching item. The term is matched as a substring of the full key including
        /// the marker. So "episch" lists every epic item, and "klinge" lists "(Episch) Inferno
        /// Klinge" among others.
        /// </summary>
        private void SearchItems(string searchTerm)
        {
            // Clearing first means FindCheckbox only sees checkboxes created during this same
            // pass.
            contentTextBlock.Inlines.Clear(); 
            foreach (var level in dropData.Keys)
            {
                string levelText = level.Replace("[", "").Replace("]", ""); 

                contentTextBlock.Inlines.Add(new Run($"[{levelText}]")
                {
                    FontWeight = FontWeights.Bold,
                    Foreground = Brushes.Gray
                });
                contentTextBlock.Inlines.Add("\n");

                var matchingItems = dropData[level]
                    .Where(item => item.Key.ToLower().Contains(searchTerm))
                    .ToList();

                foreach (var matchingItem in matchingItems)
                {
                    // Rarity comes from the full key, so the checkbox gets its rarity color.
                    var rarity = GetRarity(matchingItem.Key);
                    UpdateCheckboxTextAndState(level, matchingItem.Key, rarity);
                }
            }
        }

        /// <summary>
        /// Reuses a checkbox that FindCheckbox locates and refreshes its label, color and state
        /// from dropData; otherwise it adds a new one. Setting IsChecked on an existing box fires
        /// its Checked or Unchecked handler when the value changes, which saves through
        /// UpdateDropData.
        /// </summary>
        private void UpdateCheckboxTextAndState(string level, string itemName, Rarity rarity)
        {
            var existingCheckbox = FindCheckbox(level, itemName);
            if (existingCheckbox != null)
            {
                existingCheckbox.Content = itemName; 
                existingCheckbox.Foreground = GetRarityColor(rarity);
                existingCheckbox.IsChecked = dropData[level][itemName];
            }
            else
            {
               
                AddCheckbox(level, itemName, rarity);
            }
        }

        /// <summary>
        /// Looks only at top-level inlines that are InlineUIContainers holding a CheckBox. Returns
        /// the first box whose text contains both the level key and the item name as substrings, or
        /// null when none does.
        /// </summary>
        private CheckBox FindCheckbox(string level, string itemName)
        {
            foreach (Inline inline in contentTextBlock.Inlines)
            {
                if (inline is InlineUIContainer inlineUIContainer)
                {
                    if (inlineUIContainer.Child is CheckBox checkbox)
                    {
                        if (checkbox.Content.ToString().Contains(level) && checkbox.Content.ToString().Contains(itemName))
                        {
                            return checkbox;
                        }
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Builds a search-result checkbox labelled with the full item key, marker included, and
        /// appends it on its own line.
        /// </summary>
        private void AddCheckbox(string level, string itemName, Rarity rarity)
        {
            var checkbox = new CheckBox
            {
                Content = itemName,
                IsChecked = dropData[level][itemName],
                Margin = new Thickness(15, 0, 0, 0),
                Foreground = GetRarityColor(rarity),
                Cursor = Cursors.Hand
            };


            // The handlers are attached after the initializer has set IsChecked, so creating the
            // box triggers no save and only later toggles do. The lambdas capture level and
            // itemName for the write-back.
            checkbox.Checked += (sender, e) => UpdateDropData(level, itemName, true);
            checkbox.Unchecked += (sender, e) => UpdateDropData(level, itemName, false);

            contentTextBlock.Inlines.Add(new InlineUIContainer(checkbox));
            contentTextBlock.Inlines.Add("\n");
        }

        /// <summary>
        /// Receives the bracketed key captured in FillLevelsList and shows that level's section.
        /// </summary>
        private void ListBoxItem_Selected(object sender, RoutedEventArgs e, string level)
        {
            UpdateContentTextBlock(level);
        }

        private void ListBoxItem_MouseEnter(object sender, MouseEventArgs e)
        {
            // OverrideCursor applies to the whole application, which is why MouseLeave must reset
            // it to null.
            Mouse.OverrideCursor = Cursors.Hand;
        }

        private void ListBoxItem_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Replaces the content with the given level's items grouped by rarity. Each group gets a
        /// colored bold heading, followed by one checkbox per item showing the name without its
        /// marker.
        /// </summary>
        private void UpdateContentTextBlock(string selectedLevel)
        {
            contentTextBlock.Inlines.Clear();

            if (dropData.ContainsKey(selectedLevel))
            {
               
                // Sections follow the order Enum.GetValues returns for Rarity, and a rarity with
                // no items in this level gets no heading.
                foreach (Rarity rarity in Enum.GetValues(typeof(Rarity)))
                {
                    // This is a lazy query: Any evaluates it once and the foreach evaluates it
                    // again.
                    var itemsInSection = dropData[selectedLevel]
                        .Where(item => GetRarity(item.Key) == rarity);

                    if (itemsInSection.Any())
                    {
                        contentTextBlock.Inlines.Add(new TextBlock()
                        {
                            Text = rarity.ToString(),
                            Foreground = GetRarityColor(rarity),
                            FontWeight = FontWeights.Bold,
                            FontSize = 14,
                        });
                        contentTextBlock.Inlines.Add(new LineBreak());

            
                        foreach (var item in itemsInSection)
                        {
                            // The checkbox label is stripped, but writes to dropData need the full
                            // key, so the key is kept for the closures.
                            string itemName = item.Key; 
                            // Every marker is removed, but the space after it remains. Example:
                            // "(Episch) Inferno Klinge" shows as " Inferno Klinge".
                            var itemText = item.Key.Replace("(Legendär)", "").Replace("(Episch)", "").Replace("(Selten)", "").Replace("(Außergewöhnlich)", "").Replace("(Gewöhnlich)", "");
                            var itemCheckBox = new CheckBox
                            {
                                Content = itemText,
                                IsChecked = item.Value,
                                Margin = new Thickness(15, 0, 0, 0)
                            };

                            itemCheckBox.Foreground = GetRarityColor(rarity);
                            // As in AddCheckbox, IsChecked is set before these handlers are
                            // attached, so building the view saves nothing.
                            itemCheckBox.Checked += (sender, e) => UpdateDropData(selectedLevel, itemName, true);
                            itemCheckBox.Unchecked += (sender, e) => UpdateDropData(selectedLevel, itemName, false);
                            // Added as a UIElement, which the inline collection wraps in an
                            // InlineUIContainer.
                            contentTextBlock.Inlines.Add(itemCheckBox);
                            contentTextBlock.Inlines.Add(new LineBreak());
                        }
                    }
                }
            }
        }

         /// <summary>
         /// Rebuilds every list entry so that percentages and colors match dropData. Clearing also
         /// drops the current selection.
         /// </summary>
         private void UpdateLevelListBox()
        {
             levelListBox.Items.Clear(); 
             FillLevelsList();
        }

        /// <summary>
        /// The order matters: memory is updated first so that the save and the rebuilt list both
        /// see the new value. The level and item keys come from dropData itself, so both lookups
        /// find them.
        /// </summary>
        private void UpdateDropData(string level, string itemName, bool isDropped)
        {

            dropData[level][itemName] = isDropped;

            // Each toggle rewrites the whole file.
            SaveDropDataToFile(dropsFilePath);

            UpdateLevelListBox();

        }
        

        /// <summary>
        /// Writes the same format the reader accepts: the bracketed key as a header, then "name =
        /// True" or "name = False" lines, then a blank line after each section. Sections and items
        /// are written in the dictionary's enumeration order.
        /// </summary>
        private void SaveDropDataToFile(string filePath)
        {
            List<string> lines = new List<string>();

            foreach (var level in dropData.Keys)
            {
                lines.Add(level); 

                foreach (var item in dropData[level])
                {
                    // bool.ToString gives "True"/"False", which bool.Parse reads back.
                    lines.Add($"{item.Key} = {item.Value}");
                }

                lines.Add(""); 
            }

            // File.WriteAllLines overwrites the file and encodes as UTF-8, so umlauts in names
            // read back through File.ReadAllLines.
            File.WriteAllLines(filePath, lines);
        }

        /// <summary>
        /// Checks the markers from Legendär downward, and the first match wins; a name with no
        /// marker counts as Gewöhnlich. Example: "(Legendär) Blitzzorn (Axt)" returns Legendär,
        /// because "(Axt)" is not a marker.
        /// </summary>
        private Rarity GetRarity(string itemName)
        {
            if (itemName.Contains("(Legendär)")) return Rarity.Legendär;
            if (itemName.Contains("(Episch)")) return Rarity.Episch;
            if (itemName.Contains("(Selten)")) return Rarity.Selten;
            if (itemName.Contains("(Außergewöhnlich)")) return Rarity.Außergewöhnlich;
            if (itemName.Contains("(Gewöhnlich)")) return Rarity.Gewöhnlich;
            return Rarity.Gewöhnlich;
        }

        /// <summary>
        /// Each rarity maps to one fixed brush.
        /// </summary>
        private SolidColorBrush GetRarityColor(Rarity rarity)
        {
            switch (rarity)
            {
                case Rarity.Legendär:
                    return Brushes.DarkOrange;
                case Rarity.Episch:
                    return Brushes.MediumPurple;
                case Rarity.Selten:
                    return Brushes.DodgerBlue;
                case Rarity.Außergewöhnlich:
                    return Brushes.ForestGreen;
                // Gewöhnlich and any value not listed above both fall through to LightCoral.
                case Rarity.Gewöhnlich:
                default:
                    return Brushes.LightCoral;
            }
        }

        /// <summary>
        /// Does nothing when invoked. Level content is drawn by the ListBoxItem.Selected handlers
        /// attached in FillLevelsList.
        /// </summary>
        private void LevelListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

        }

    }
}
