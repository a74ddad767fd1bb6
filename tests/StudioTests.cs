/*
 * Covers the Studio helper library one area at a time. The areas are: INI files, Aztec decoding
 * from bitmaps, Roman numerals, ASCII code strings, SQL text building and running through
 * DataManager, the MySQL profile providers, error logging to a file and to the system event log,
 * bitmap graying and resizing, text measuring, hashes, key replacement, HTML helpers and friendly
 * day names. Most tests call static methods on temp files or in-memory bitmaps. The DataManager
 * and profile tests use the connection named studio from the test runner's config.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Studio.Converter;
using Studio.Data.MySql;
using Studio.Diagnostic;
using Studio.Drawing;
using Studio.Security.Cryptography;
using Studio.Text;
using Studio.Text.Html;
using Xunit;

namespace Tests
{
    public class StudioTests
    {
        [Fact]
        public void IniFileReader_ListsReadsAndWrites()
        {
            string ini = Path.GetTempFileName();
            // The sample has a comment line, a blank line between sections, and spaces around one
            // equals sign, all of which the reader must skip or trim.
            File.WriteAllText(ini, "; ustawienia\n[Baza]\nserwer = 127.0.0.1\nnazwa=nex\n\n[Drukarka]\nport=COM5\n");
            // Sections and keys are listed in file order, and the comment line gives no entry.
            Assert.Equal(new[] { "Baza", "Drukarka" }, Studio.Configuration.IniFileReader.GetCategories(ini).ToArray());
            Assert.Equal(new[] { "serwer", "nazwa" }, Studio.Configuration.IniFileReader.GetKeys(ini, "Baza").ToArray());
            Assert.Equal("127.0.0.1", Studio.Configuration.IniFileReader.GetIniFileString(ini, "Baza", "serwer", "x"));
            // A missing key returns the supplied default.
            Assert.Equal("brak", Studio.Configuration.IniFileReader.GetIniFileString(ini, "Baza", "haslo", "brak"));
            // These three writes add a key to an existing section, replace an existing value, and
            // create a new section, which then lists last.
            Studio.Configuration.IniFileReader.WritePrivateProfileString("Baza", "haslo", "tajne", ini);
            Studio.Configuration.IniFileReader.WritePrivateProfileString("Drukarka", "port", "COM6", ini);
            Studio.Configuration.IniFileReader.WritePrivateProfileString("Nowa", "klucz", "wartość", ini);
            Assert.Equal("tajne", Studio.Configuration.IniFileReader.GetIniFileString(ini, "Baza", "haslo", ""));
            Assert.Equal("COM6", Studio.Configuration.IniFileReader.GetIniFileString(ini, "Drukarka", "port", ""));
            Assert.Equal("wartość", Studio.Configuration.IniFileReader.GetIniFileString(ini, "Nowa", "klucz", ""));
            Assert.Equal(new[] { "Baza", "Drukarka", "Nowa" }, Studio.Configuration.IniFileReader.GetCategories(ini).ToArray());
        }

        [Fact]
        public void AztecDecoder_Reads24And8BitImagesAndRefusesOthers()
        {
            var code = new Bitmap(TextDecodingTests.Data("aztec.png"));
            // Drawing the PNG onto a fresh 24-bit bitmap gives the decoder one of the two formats
            // it accepts. The 8-bit gray copy is the other.
            var rgb = new Bitmap(code.Width, code.Height, PixelFormat.Format24bppRgb);
            using (var g = System.Drawing.Graphics.FromImage(rgb)) g.DrawImage(code, 0, 0, code.Width, code.Height);
            var gray = new BitmapConverter().ConvertToGrayScale8bppFormat(rgb);

            var decoder = new Studio.Text.Encoding.ASCII.AztecDecoder();
            Assert.Equal(new[] { "Studio AZTEC 12345" }, decoder.Decode(rgb).StringResult.ToArray());
            Assert.Equal(new[] { "Studio AZTEC 12345" }, decoder.Decode(gray).StringResult.ToArray());
            // A blank image decodes to no bytes instead of throwing.
            Assert.Empty(decoder.Decode(new Bitmap(50, 50, PixelFormat.Format24bppRgb)).ByteResult);
            Assert.Equal("Obsługiwane są tylko obrazki w formacie 8 bit i 24 bit.",
                Assert.Throws<ApplicationException>(() => decoder.Decode(new Bitmap(10, 10, PixelFormat.Format32bppArgb))).Message);
            // The path overload loads the file itself, so a missing path surfaces as
            // FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => decoder.Decode("/nie/ma/obrazka.png"));
        }

        [Fact]
        public void ArabicToRoman_CoversItsRange()
        {
            // Thousands are repeated as M, so 9999 gives nine M followed by CMXCIX. 0 returns an
            // empty string and 10000 returns null.
            Assert.Equal("MCMXCIV", NumericConversion.ArabicToRoman(1994));
            Assert.Equal("MMMMMMMMMCMXCIX", NumericConversion.ArabicToRoman(9999));
            Assert.Equal(string.Empty, NumericConversion.ArabicToRoman(0));
            Assert.Null(NumericConversion.ArabicToRoman(10000));
        }

        [Fact]
        public void Ascii_RoundTripsAndSkipsBadCodes()
        {
            // Codes are joined by a hyphen unless another separator is passed.
            Assert.Equal("65-108-97", ASCII.EncodeASCIIString("Ala"));
            Assert.Equal("65;108", ASCII.EncodeASCIIString("Al", ";"));
            Assert.Equal("Ala", ASCII.DecodeASCIIString("65-108-97"));
            // A part that is not a number is skipped, so 65-x-97 decodes to just the two letters.
            Assert.Equal("Aa", ASCII.DecodeASCIIString("65-x-97"));
            Assert.Equal(string.Empty, ASCII.DecodeASCIIString(null));
            // Korean syllables round-trip, so codes are not limited to a single byte.
            Assert.Equal("가나", ASCII.DecodeASCIIString(ASCII.EncodeASCIIString("가나")));
        }

        [Fact]
        public void DataManager_BuildsQueriesWithItsLimitRules()
        {
            // Given count 5 and offset 2, the statement ends with LIMIT 2,5, offset first.
            Assert.Equal("SELECT a FROM t WHERE x=1 GROUP BY a ORDER BY a LIMIT 2,5", DataManager.Select("t", "a", "x=1", "a", 5, 2, "a"));
            Assert.Equal("SELECT * FROM t LIMIT 6,5", DataManager.Query("t", "", "", 5, 6));
            Assert.Equal("SELECT * FROM t", DataManager.Query("t"));
            Assert.Equal("INSERT INTO t (a) VALUES (1)", DataManager.Insert("t", "a", "1"));
            // An empty value list leaves the statement with no column list and no VALUES.
            Assert.Equal("INSERT INTO t", DataManager.Insert("t", "a", ""));
            Assert.Equal("UPDATE t SET a=1 WHERE b=2", DataManager.Update("t", "a=1", "b=2"));
            // A null filter writes no WHERE clause.
            Assert.Equal("DELETE FROM t", DataManager.Delete("t", null));
        }

        [Fact]
        public void DataManager_RunsCommandsAndFillsThroughANamedConnection()
        {
            // the caller's config (tests/xunit.console.exe.config) names the connection to the MariaDB of run-tests.sh
            DataManager.ConnectionString = "studio";
            // Both start at -1, so an event that never fires fails the count checks.
            int executed = -1, filled = -1;
            DataManager.ExecuteNonQueryEndHandler onExecuted = (command, result) => executed = result;
            DataManager.FillEndHandler onFilled = (adapter, result) => filled = result;
            // The events are static, hence the removal in finally: a handler left attached would
            // keep firing in later tests.
            DataManager.ExecuteNonQueryEnd += onExecuted;
            DataManager.FillEnd += onFilled;
            try
            {
                // The table is created when needed and then emptied, so the counts do not depend
                // on earlier runs.
                DataManager.ExecuteNonQuery(DataManager.GetCommand("create table if not exists studio_test (id int auto_increment primary key, nazwa varchar(50))"));
                DataManager.ExecuteNonQuery(DataManager.GetCommand("delete from studio_test"));
                // Insert wraps the value text in parentheses, so this text closes the first tuple
                // and opens a second. VALUES ('Łódź'),('Kraków') inserts two rows, which is the
                // count both the call and the event report.
                Assert.Equal(2, DataManager.ExecuteNonQuery(DataManager.GetCommand(DataManager.Insert("studio_test", "nazwa", "'Łódź'),('Kraków'"))));
                Assert.Equal(2, executed);
                var table = new System.Data.DataTable();
                // Only one of the two names starts with Ł, so Fill and its event both report 1.
                Assert.Equal(1, DataManager.Fill(DataManager.GetAdapter(DataManager.GetCommand(DataManager.Query("studio_test", "nazwa like 'Ł%'"))), table));
                Assert.Equal(1, filled);
                Assert.Equal("Łódź", table.Rows[0]["nazwa"]);
                // Grouping by name with count 0 and offset 0 returns one row per distinct name, so
                // the two names give 2.
                Assert.Equal(2, DataManager.Fill(DataManager.GetAdapter(DataManager.GetCommand(DataManager.Select("studio_test", "nazwa, count(*)", "", "nazwa", 0, 0, "nazwa"))), new System.Data.DataTable()));
                // a command that fails still closes the connection it opened
                var failing = DataManager.GetCommand("insert into studio_brak values (1)");
                // The failing call gets false as its second argument, and the connection it opened
                // must be closed after the throw.
                Assert.ThrowsAny<Exception>(() => DataManager.ExecuteNonQuery(failing, false));
                Assert.Equal(System.Data.ConnectionState.Closed, failing.Connection.State);
            }
            finally
            {
                DataManager.ExecuteNonQueryEnd -= onExecuted;
                DataManager.FillEnd -= onFilled;
            }
        }

        [Fact]
        public void ProfileProviders_StoreAndReadProfilesInBothModes()
        {
            // Builds fresh property definitions on each call, so the writer and the reader never
            // share SettingsProperty objects. The dotted name checks that such names are stored
            // and read back.
            Func<System.Configuration.SettingsPropertyCollection> properties = () =>
            {
                var collection = new System.Configuration.SettingsPropertyCollection();
                foreach (string name in new[] { "Theme", "Address.City" })
                {
                    var property = new System.Configuration.SettingsProperty(name) { PropertyType = typeof(string), SerializeAs = System.Configuration.SettingsSerializeAs.String, DefaultValue = "" };
                    property.Attributes["AllowAnonymous"] = false;
                    collection.Add(property);
                }
                return collection;
            };
            // Every pairing of the two modes with the two provider classes runs, each under its
            // own applicationName.
            foreach (string mode in new[] { "column", "mysql" })
                foreach (Func<System.Web.Profile.ProfileProvider> create in new Func<System.Web.Profile.ProfileProvider>[] { () => new Studio.Web.Profile.MySQLProfileProvider(), () => new Studio.Web.Profile.MySQLProfileProvider6220() })
                {
                    var config = new System.Collections.Specialized.NameValueCollection { { "connectionStringName", "studio" }, { "applicationName", "/studio-" + mode }, { "mode", mode } };
                    // A GUID in the user name keeps each run's profile apart from those of earlier
                    // runs.
                    var context = new System.Configuration.SettingsContext { { "UserName", "jan-" + Guid.NewGuid() }, { "IsAuthenticated", true } };
                    System.Web.Profile.ProfileProvider provider = create();
                    provider.Initialize(null, config);
                    var values = new System.Configuration.SettingsPropertyValueCollection();
                    foreach (System.Configuration.SettingsProperty property in properties())
                        values.Add(new System.Configuration.SettingsPropertyValue(property));
                    values["Theme"].PropertyValue = "ciemny " + mode;
                    values["Address.City"].PropertyValue = "Łódź";
                    provider.SetPropertyValues(context, values);

                    // A second instance does the reading, so the values must come back from the
                    // database rather than from anything the writer kept.
                    System.Web.Profile.ProfileProvider reader = create();
                    reader.Initialize(null, new System.Collections.Specialized.NameValueCollection(config));
                    var read = reader.GetPropertyValues(context, properties());
                    Assert.Equal("ciemny " + mode, read["Theme"].PropertyValue);
                    Assert.Equal("Łódź", read["Address.City"].PropertyValue);

                    // a profile saved with its theme only reads the city as its default
                    var partial = new System.Configuration.SettingsContext { { "UserName", "anna-" + Guid.NewGuid() }, { "IsAuthenticated", true } };
                    var themeOnly = new System.Configuration.SettingsPropertyValueCollection();
                    foreach (System.Configuration.SettingsProperty property in properties())
                        themeOnly.Add(new System.Configuration.SettingsPropertyValue(property));
                    themeOnly["Theme"].PropertyValue = "jasny";
                    provider.SetPropertyValues(partial, themeOnly);
                    // The city that was never written reads back as the empty default set on its
                    // property.
                    Assert.Equal("", reader.GetPropertyValues(partial, properties())["Address.City"].PropertyValue);
                }
        }

        [Fact]
        public void ErrorLog_AppendsExceptionWithInnerAndData()
        {
            // Each WriteFileLog call appends one entry to this temp file.
            string path = Path.GetTempFileName();
            Exception thrown;
            try
            {
                try { throw new ArgumentException("wewn"); }
                catch (Exception inner) { throw new InvalidOperationException("zewn", inner); }
            }
            catch (Exception e) { thrown = e; }
            thrown.Data["klucz"] = "wartosc";
            ErrorLog.WriteFileLog(path, thrown, "apka", "http://x");
            ErrorLog.WriteFileLog(path, thrown, "apka", "http://x");
            string text = File.ReadAllText(path);
            Assert.Contains("aplikacja: apka -- typ: System.InvalidOperationException -- url: http://x", text);
            Assert.Contains("+++ InnerException +++", text);
            Assert.Contains("Treść błędu: wewn", text);
            Assert.Contains("klucz: wartosc", text);
            Assert.Equal(2, text.Split(new[] { "aplikacja: apka" }, StringSplitOptions.None).Length - 1);
            // An unwritable path neither creates the file nor lets an exception out of the call.
            ErrorLog.WriteFileLog("/nonexistent/dir/log.txt", thrown, "apka", "http://x");
            Assert.False(File.Exists("/nonexistent/dir/log.txt"));
            // an entry that fails half way (an exception never thrown has no target site) leaves the file free
            ErrorLog.WriteFileLog(path, new Exception("nie rzucony"), "apka", "http://x");
            ErrorLog.WriteFileLog(path, thrown, "apka", "http://x");
            text = File.ReadAllText(path);
            Assert.Contains("Treść błędu: nie rzucony", text);
            Assert.Equal(4, text.Split(new[] { "aplikacja: apka" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void ErrorLog_WritesTheSystemEventLog()
        {
            Exception thrown;
            try { throw new InvalidOperationException("błąd zdarzenia"); }
            catch (Exception e) { thrown = e; }
            ErrorLog.WriteSystemLog(thrown, "StudioTests", "http://x/strona");
            // The newest entry of the log that the StudioTests source writes to is the one just
            // written.
            var log = new System.Diagnostics.EventLog(System.Diagnostics.EventLog.LogNameFromSourceName("StudioTests", "."));
            System.Diagnostics.EventLogEntry entry = log.Entries[log.Entries.Count - 1];
            Assert.Equal(System.Diagnostics.EventLogEntryType.Error, entry.EntryType);
            Assert.Contains("Błąd w: http://x/strona\nTreść błędu: błąd zdarzenia", entry.Message);
            Assert.Throws<NullReferenceException>(() => ErrorLog.WriteSystemLog(new Exception("nie rzucony"), "StudioTests", ""));
        }

        [Fact]
        public void BitmapConverter_GraysA24BitBitmapAndRefusesOthers()
        {
            var source = new Bitmap(3, 2, PixelFormat.Format24bppRgb);
            source.SetPixel(0, 0, Color.FromArgb(255, 0, 0));
            source.SetPixel(1, 0, Color.White);
            var gray = new BitmapConverter().ConvertToGrayScale8bppFormat(source);
            Assert.Equal(PixelFormat.Format8bppIndexed, gray.PixelFormat);
            // Pure red grays to 76 and white to 255. The untouched pixel stays 0 because a new
            // bitmap starts black.
            Assert.Equal(76, gray.GetPixel(0, 0).R);
            Assert.Equal(255, gray.GetPixel(1, 0).R);
            Assert.Equal(0, gray.GetPixel(2, 1).R);
            // Only 24-bit input is accepted, so a 32-bit bitmap throws ApplicationException.
            Assert.Throws<ApplicationException>(() => new BitmapConverter().ConvertToGrayScale8bppFormat(new Bitmap(2, 2, PixelFormat.Format32bppArgb)));
        }

        [Fact]
        public void Image_ResizesKeepingAspectAsJpeg()
        {
            string src = Path.GetTempFileName() + ".png", dst = Path.GetTempFileName() + ".jpg";
            new Bitmap(200, 100).Save(src, ImageFormat.Png);
            // Both calls keep the 2:1 shape and scale by the tighter side. For a 100x100 box the
            // factors are 0.5 and 1, so 0.5 gives 100x50. For 400x30 they are 2 and 0.3, so 0.3
            // gives 60x30.
            Studio.Drawing.Image.ResizeAndSaveAsJPEG(src, dst, 100, 100, true, 80);
            using (var result = System.Drawing.Image.FromFile(dst))
            {
                Assert.Equal(new Size(100, 50), result.Size);
                // The output is checked as a real JPEG by its format GUID, not by its extension.
                Assert.Equal(ImageFormat.Jpeg.Guid, result.RawFormat.Guid);
            }
            Studio.Drawing.Image.ResizeAndSaveAsJPEG(src, dst, 400, 30, false, 80);
            using (var result = System.Drawing.Image.FromFile(dst))
                Assert.Equal(new Size(60, 30), result.Size);
        }

        [Fact]
        public void MeasureString_GrowsWithText()
        {
            SizeF one = Studio.Drawing.Graphics.MeasureString("a", "DejaVu Sans", 10);
            SizeF many = Studio.Drawing.Graphics.MeasureString("aaaaaaaaaa", "DejaVu Sans", 10);
            // Only growth and a positive height are asserted, because exact sizes depend on the
            // installed font.
            Assert.True(many.Width > one.Width && one.Height > 0);
        }

        [Fact]
        public void Hashes_AreLowerHexAndEmptyForNoText()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Hash.md5("abc"));
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", Hash.sha1("abc"));
            // Empty input gives an empty string, not the digest of zero bytes.
            Assert.Equal(string.Empty, Hash.md5(""));
        }

        [Fact]
        public void Parser_ReplacesKeysInStringAndFile()
        {
            var values = new Dictionary<string, string> { { "imie", "Jan" } };
            // Keys are written as [:name:], and a key missing from the dictionary is left in
            // place.
            Assert.Equal("Witaj Jan [:x:]", Parser.ParseString("Witaj [:imie:] [:x:]", values));
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "[:imie:]!");
            Assert.Equal("Jan!", Parser.ParseFile(path, values));
            // A missing template file throws FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => Parser.ParseFile(path + ".none", values));
        }

        [Fact]
        public void Html_TagsSlashesAndLinks()
        {
            Assert.Equal("ab", "<b>a</b>b".StripTags());
            Assert.Equal("a<br />b", "a\r\nb".Nl2Br());
            Assert.Equal("a\\.b", "a.b".AddSlashes());
            Assert.Equal("a.b", "a\\.b".StripSlashes());
            Assert.Equal("<a href=\"http://www.x.pl\">www.x.pl</a>", "www.x.pl".ToUrlLink());
            // Email addresses become mailto links without quotes around the href, unlike web
            // links.
            Assert.Equal("<a href=\"https://x.pl\">https://x.pl</a> <a href=mailto:a@b.pl>a@b.pl</a>", "https://x.pl a@b.pl".ToUrlAndEmailLink());
        }

        [Fact]
        public void FriendlyDateTime_NamesNearDays()
        {
            // The labels run from two days ahead to two days back. With UseDateTime false, only
            // the label is returned and no time is added.
            var info = new Studio.DateTimeManipulation.DateTimeExtenstion.FriendlyDateTimeInfo("pojutrze ", "jutro ", "dziś ", "wczoraj ", "przedwczoraj ") { UseDateTime = false };
            DateTime now = DateTime.Now;
            Assert.Equal("dziś ", Studio.DateTimeManipulation.DateTimeExtenstion.GetFriendlyDateTime(now, info));
            Assert.Equal("jutro ", Studio.DateTimeManipulation.DateTimeExtenstion.GetFriendlyDateTime(now.AddDays(1), info));
            Assert.Equal("wczoraj ", Studio.DateTimeManipulation.DateTimeExtenstion.GetFriendlyDateTime(now.AddDays(-1), info));
            // A date outside the five named days falls back to the short date string.
            Assert.Equal(now.AddDays(-10).ToShortDateString(), Studio.DateTimeManipulation.DateTimeExtenstion.GetFriendlyDateTime(now.AddDays(-10), info));
            // With null info, the given format string is used instead.
            Assert.Equal(now.ToString("yyyy"), Studio.DateTimeManipulation.DateTimeExtenstion.GetFriendlyDateTime(now, (Studio.DateTimeManipulation.DateTimeExtenstion.FriendlyDateTimeInfo)null, "yyyy"));
        }
    }
}
