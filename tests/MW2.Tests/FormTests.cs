/*
 * Tests the Properties form by driving it through its controls: they look controls up by name,
 * check list items, select items, click buttons, and read sub-item text back. The constructor
 * gives each test a freshly shown form, and Dispose closes it. Reopen builds a new form so a test
 * can see what startup reads from the application's startup folder, such as class .dat files and
 * Colors.cfg. Tests that write into that folder delete the file in a finally block so later tests
 * see it unchanged. Drag and drop is simulated by invoking Control's protected drag handlers
 * through reflection.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MW2;
using Xunit;

// Drives the real form as its user does; all tests share one collection so that they run one at a time.
[Collection("Form")]
public class FormTests : IDisposable
{
    /// <summary>
    /// The form under test. Reopen replaces it, so the helpers look controls up on the current
    /// instance each time and never keep a reference to one.
    /// </summary>
    Properties m_form;

    public FormTests()
    {
        m_form = new Properties();
        // Shown before any step so the form is in the state its user meets, with its lists already
        // filled.
        m_form.Show();
    }

    /// <summary>
    /// xUnit calls this after each test, and Reopen calls it too, so the old form is always closed
    /// before a new one starts.
    /// </summary>
    public void Dispose()
    {
        m_form.Close();
        m_form.Dispose();
    }

    void Reopen()
    {
        // A new instance reads the startup folder again, which is how the tests check what the
        // form saved or loads from disk.
        Dispose();
        m_form = new Properties();
        m_form.Show();
    }

    ComboBox Classes()
    {
        // Find with true also searches nested containers, and the [0] throws if no control has
        // that name.
        return (ComboBox)m_form.Controls.Find("cboClass", true)[0];
    }

    ListView List(string name)
    {
        return (ListView)m_form.Controls.Find(name, true)[0];
    }

    /// <summary>
    /// Returns the first item whose text matches exactly. A mistyped name fails with a message
    /// naming both the list and the text.
    /// </summary>
    ListViewItem Item(string list, string text)
    {
        foreach (ListViewItem item in List(list).Items)
            if (item.Text == text)
                return item;
        throw new ArgumentException(text + " is not in " + list);
    }

    void Check(string list, string text)
    {
        // Sets Checked in code, and the tests rely on the form reacting to this as it would to a
        // user's click.
        Item(list, text).Checked = true;
    }

    void Press(string list, string text, string button)
    {
        // The button acts on the list's selection, so the item is selected before PerformClick
        // raises the button's Click.
        Item(list, text).Selected = true;
        ((Button)m_form.Controls.Find(button, true)[0]).PerformClick();
    }

    string Value(string list, string text)
    {
        ListViewItem item = Item(list, text);
        // Attribute values sit in column 1, and skill values in column 4, after the three columns
        // the start test reads. For example, Value("lsvSkills", "Axe") reads SubItems[4].
        return item.SubItems[list == "lsvAttribute" ? 1 : 4].Text;
    }

    /// <summary>
    /// Keeps display order, so comparing arrays also checks the order of items.
    /// </summary>
    string[] Texts(string list)
    {
        ListView.ListViewItemCollection items = List(list).Items;
        string[] texts = new string[items.Count];
        for (int i = 0; i < texts.Length; i++)
            texts[i] = items[i].Text;
        return texts;
    }

    void SaveClass(string name)
    {
        // The class name is typed into the combo box, and the tests then expect a file named after
        // it with .dat in the startup folder.
        Classes().Text = name;
        ((Button)m_form.Controls.Find("cmdClassAdd", true)[0]).PerformClick();
    }

    Color Legend(string label)
    {
        // Value colours are compared with a label's colour rather than a fixed colour, so a
        // recoloured legend keeps these tests valid.
        return m_form.Controls.Find(label, true)[0].BackColor;
    }

    [Fact]
    public void StartFillsTheListsFromDataXmlAndTheClassBoxFromDatFiles()
    {
        string file = Path.Combine(Application.StartupPath, "Listed.dat");
        // An empty file is enough for the class to be listed, with its name taken without the
        // extension.
        File.WriteAllText(file, "");
        try
        {
            Reopen();

            Assert.Equal("Morrowind Character Calculator", m_form.Text);
            Assert.Equal(10, List("lsvRace").Items.Count);
            Assert.Equal("Yes", Item("lsvRace", "Khajiit").SubItems[1].Text);
            Assert.Equal("", Item("lsvRace", "Nord").SubItems[1].Text);
            Assert.Equal(new string[] {"Male", "Female"}, Texts("lsvSex"));
            Assert.Equal(new string[] {"Combat", "Magic", "Stealth"}, Texts("lsvSpecialization"));
            Assert.Equal(new string[] {"Strength", "Intelligence", "Willpower", "Agility", "Speed", "Endurance", "Personality", "Luck",
                "Health", "Magicka", "Fatigue", "Encumberance"}, Texts("lsvAttribute"));
            Assert.Equal(27, List("lsvSkills").Items.Count);
            ListViewItem skill = Item("lsvSkills", "Long Blade");
            Assert.Equal(new string[] {"Wpn", "Com", "Str"}, new string[] {skill.SubItems[1].Text, skill.SubItems[2].Text, skill.SubItems[3].Text});
            Assert.True(Classes().Items.Contains("Listed"));
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void RaceAndSexGiveAttributesAndDerivedValuesColouredByTheLegend()
    {
        // A value shows "-" until both race and sex are checked.
        Assert.Equal("-", Value("lsvAttribute", "Strength"));
        Check("lsvRace", "Breton");
        Assert.Equal("-", Value("lsvAttribute", "Strength"));
        Check("lsvSex", "Female");

        Assert.Equal("30", Value("lsvAttribute", "Strength"));
        Assert.Equal("50", Value("lsvAttribute", "Intelligence"));
        Assert.Equal("30", Value("lsvAttribute", "Health"));
        Assert.Equal("50", Value("lsvAttribute", "Magicka"));
        // Worked case for a female Breton: Magicka equals her Intelligence of 50.
        Assert.Equal("140", Value("lsvAttribute", "Fatigue"));
        Assert.Equal("150", Value("lsvAttribute", "Encumberance"));
        Assert.Equal(Legend("lbl30"), Item("lsvAttribute", "Strength").BackColor);
        Assert.Equal(Legend("lbl50"), Item("lsvAttribute", "Intelligence").BackColor);
    }

    [Fact]
    public void OnlyBretonsAndHighElvesGetFullIntelligenceAsMagicka()
    {
        Check("lsvSex", "Male");
        Check("lsvRace", "High Elf");
        Assert.Equal("50", Value("lsvAttribute", "Magicka"));
        Check("lsvRace", "Argonian");
        Assert.Equal("20", Value("lsvAttribute", "Magicka"));
    }

    [Fact]
    public void CheckingAnotherItemUnchecksTheFirstInEachList()
    {
        // Each row names a list and two items. Checking the second item must uncheck the first, so
        // each list holds a single choice.
        foreach (string[] pair in new string[][] {new string[] {"lsvRace", "Nord", "Orc"},
            new string[] {"lsvSex", "Male", "Female"}, new string[] {"lsvSpecialization", "Combat", "Stealth"}})
        {
            Check(pair[0], pair[1]);
            Check(pair[0], pair[2]);
            Assert.False(Item(pair[0], pair[1]).Checked);
            Assert.True(Item(pair[0], pair[2]).Checked);
        }
        // The final state is Orc, Female and Stealth, which gives Strength 45 and Axe 10.
        Assert.Equal("45", Value("lsvAttribute", "Strength"));
        Assert.Equal("10", Value("lsvSkills", "Axe"));
    }

    [Fact]
    public void RaceAndSpecializationGiveSkillsWithMajorAndMinorBonuses()
    {
        Check("lsvRace", "Breton");
        // Skills also show "-" until a specialization is checked.
        Assert.Equal("-", Value("lsvSkills", "Conjuration"));
        Check("lsvSpecialization", "Magic");

        Assert.Equal("5", Value("lsvSkills", "Armorer"));
        Assert.Equal("10", Value("lsvSkills", "Enchant"));
        Assert.Equal("20", Value("lsvSkills", "Conjuration"));
        Assert.Equal(Legend("lbl20"), Item("lsvSkills", "Conjuration").BackColor);
        // Being a major skill adds 15 (Conjuration goes from 20 to 35), and being a minor skill
        // adds 10 (Armorer goes from 5 to 15).
        Press("lsvSkills", "Conjuration", "cmdMajAdd");
        Press("lsvSkills", "Armorer", "cmdMinAdd");
        Assert.Equal("35", Value("lsvSkills", "Conjuration"));
        Assert.Equal("15", Value("lsvSkills", "Armorer"));
    }

    [Fact]
    public void MajorAndMinorSkillsTakeFiveEachAndASkillStandsInOneList()
    {
        string[] skills = {"Axe", "Block", "Spear", "Alchemy", "Sneak", "Security"};
        // The sixth skill, Security, is refused because the major list is full at five.
        foreach (string skill in skills)
            Press("lsvSkills", skill, "cmdMajAdd");
        Assert.Equal(new string[] {"Axe", "Block", "Spear", "Alchemy", "Sneak"}, Texts("lsvMajor"));

        // Adding a major skill as minor moves it out of the major list.
        Press("lsvSkills", "Spear", "cmdMinAdd");
        Assert.Equal(new string[] {"Axe", "Block", "Alchemy", "Sneak"}, Texts("lsvMajor"));
        Assert.Equal(new string[] {"Spear"}, Texts("lsvMinor"));

        // Moving the other skills to minor empties the major list, and Security is refused again
        // once minor holds five.
        foreach (string skill in skills)
            Press("lsvSkills", skill, "cmdMinAdd");
        Assert.Empty(List("lsvMajor").Items);
        Assert.Equal(new string[] {"Axe", "Block", "Spear", "Alchemy", "Sneak"}, Texts("lsvMinor"));

        // Deleting frees a place, and Block then goes through major and back out.
        Press("lsvMinor", "Block", "cmdMinDel");
        Assert.Equal(new string[] {"Axe", "Spear", "Alchemy", "Sneak"}, Texts("lsvMinor"));
        Press("lsvSkills", "Block", "cmdMajAdd");
        Press("lsvMajor", "Block", "cmdMajDel");
        Assert.Empty(List("lsvMajor").Items);
    }

    /// <summary>
    /// DragOver and DragDrop get the same event args, so the effect DragOver sets is the one
    /// returned. Copy is the only effect allowed, and the effect starts as None.
    /// </summary>
    DragDropEffects Drop(string list, IDataObject data)
    {
        DragEventArgs e = new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
        foreach (string step in new string[] {"OnDragOver", "OnDragDrop"})
            typeof(Control).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(List(list), new object[] {e});
        return e.Effect;
    }

    [Fact]
    public void DraggedSkillsAndAttributesAreAddedAndTextOrFilesFromOtherProgramsIgnored()
    {
        Item("lsvSkills", "Axe").Selected = true;
        // A dragged skill is accepted by the minor list.
        Assert.Equal(DragDropEffects.Copy, Drop("lsvMinor", new DataObject(Item("lsvSkills", "Axe"))));
        Assert.Equal(new string[] {"Axe"}, Texts("lsvMinor"));
        Item("lsvAttribute", "Luck").Selected = true;
        // An attribute is refused by the major list but accepted by the favored list.
        Assert.Equal(DragDropEffects.None, Drop("lsvMajor", new DataObject(Item("lsvAttribute", "Luck"))));
        Assert.Equal(DragDropEffects.Copy, Drop("lsvFavored", new DataObject(Item("lsvAttribute", "Luck"))));
        Assert.Equal(new string[] {"Luck"}, Texts("lsvFavored"));

        // Plain text and dropped file names are refused by all three lists, and the lists stay
        // unchanged.
        DataObject files = new DataObject(DataFormats.FileDrop, new string[] {"Warrior.dat"});
        foreach (string list in new string[] {"lsvMajor", "lsvMinor", "lsvFavored"})
        {
            Assert.Equal(DragDropEffects.None, Drop(list, new DataObject("some text")));
            Assert.Equal(DragDropEffects.None, Drop(list, files));
        }
        Assert.Empty(List("lsvMajor").Items);
        Assert.Equal(new string[] {"Axe"}, Texts("lsvMinor"));
        Assert.Equal(new string[] {"Luck"}, Texts("lsvFavored"));
    }

    [Fact]
    public void FavoredAttributesTakeTwoAndAddTen()
    {
        Check("lsvRace", "Orc");
        Check("lsvSex", "Female");
        // Health is pressed but not listed as favored. Speed is refused because two favored
        // attributes are already taken.
        Press("lsvAttribute", "Health", "cmdFavAdd");
        Press("lsvAttribute", "Strength", "cmdFavAdd");
        Press("lsvAttribute", "Luck", "cmdFavAdd");
        Press("lsvAttribute", "Speed", "cmdFavAdd");
        Assert.Equal(new string[] {"Strength", "Luck"}, Texts("lsvFavored"));
        // Favoring adds 10, taking this female Orc's Strength from 45 to 55. Removing it takes
        // Strength back to 45.
        Assert.Equal("55", Value("lsvAttribute", "Strength"));
        Assert.Equal("275", Value("lsvAttribute", "Encumberance"));
        Assert.Equal("30", Value("lsvAttribute", "Speed"));

        Press("lsvFavored", "Strength", "cmdFavDel");
        Assert.Equal(new string[] {"Luck"}, Texts("lsvFavored"));
        Assert.Equal("45", Value("lsvAttribute", "Strength"));
    }

    [Fact]
    public void ASavedClassIsListedAndRestoresWhatWasChecked()
    {
        string file = Path.Combine(Application.StartupPath, "Mage.dat");
        try
        {
            Check("lsvRace", "Breton");
            Check("lsvSex", "Female");
            Check("lsvSpecialization", "Magic");
            Press("lsvSkills", "Conjuration", "cmdMajAdd");
            Press("lsvSkills", "Alteration", "cmdMajAdd");
            Press("lsvSkills", "Alchemy", "cmdMinAdd");
            Press("lsvAttribute", "Intelligence", "cmdFavAdd");
            // SaveClass writes Mage.dat. After Reopen, selecting the class restores the checks and
            // the lists and recomputes the values: major Conjuration is 35, minor Alchemy is 25,
            // and favored Intelligence is 50 + 10 = 60.
            SaveClass("Mage");
            Assert.True(File.Exists(file));

            Reopen();
            Assert.True(Classes().Items.Contains("Mage"));
            Classes().SelectedItem = "Mage";
            Assert.True(Item("lsvRace", "Breton").Checked);
            Assert.True(Item("lsvSex", "Female").Checked);
            Assert.True(Item("lsvSpecialization", "Magic").Checked);
            Assert.Equal(new string[] {"Conjuration", "Alteration"}, Texts("lsvMajor"));
            Assert.Equal(new string[] {"Alchemy"}, Texts("lsvMinor"));
            Assert.Equal(new string[] {"Intelligence"}, Texts("lsvFavored"));
            Assert.Equal("35", Value("lsvSkills", "Conjuration"));
            Assert.Equal("25", Value("lsvSkills", "Alchemy"));
            Assert.Equal("60", Value("lsvAttribute", "Intelligence"));
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void AnUppercaseClassKeepsTheCheckedRaceAndSex()
    {
        string file = Path.Combine(Application.StartupPath, "THIEF.dat");
        try
        {
            Check("lsvRace", "Khajiit");
            Check("lsvSex", "Male");
            Check("lsvSpecialization", "Stealth");
            SaveClass("THIEF");
            // The file holds only the specialization line, with two spaces after the colon.
            Assert.Equal(new string[] {"Specialization:  Stealth"}, File.ReadAllLines(file));

            Reopen();
            Check("lsvRace", "Nord");
            Check("lsvSex", "Female");
            // Selecting this class leaves the race and sex checked before it unchanged and checks
            // only Stealth.
            Classes().SelectedItem = "THIEF";
            Assert.True(Item("lsvRace", "Nord").Checked);
            Assert.True(Item("lsvSex", "Female").Checked);
            Assert.True(Item("lsvSpecialization", "Stealth").Checked);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void AnEmptyClassNameWritesNoFile()
    {
        // The number of .dat files is counted before and after, so saving under an empty name must
        // add none.
        int files = Directory.GetFiles(Application.StartupPath, "*.dat").Length;
        Check("lsvRace", "Orc");
        SaveClass("");
        Assert.Equal(files, Directory.GetFiles(Application.StartupPath, "*.dat").Length);
    }

    [Fact]
    public void ColorsCfgRecoloursTheLegendAndTheValuesAndIsWrittenBack()
    {
        string file = Path.Combine(Application.StartupPath, "Colors.cfg");
        // Each line holds a label name, then a colour given either by name or as an ARGB integer.
        File.WriteAllLines(file, new string[] {"lbl5:  Red", "lbl60:  -16776961"});
        try
        {
            Reopen();
            Assert.Equal(Color.Red.ToArgb(), Legend("lbl5").ToArgb());
            Assert.Equal(-16776961, Legend("lbl60").ToArgb());
            // lbl10 is not in the file, so it keeps its default colour of Peru.
            Assert.Equal(Color.Peru, Legend("lbl10"));
            Check("lsvRace", "Breton");
            Check("lsvSex", "Female");
            Check("lsvSpecialization", "Combat");
            Press("lsvAttribute", "Intelligence", "cmdFavAdd");
            // This female Breton's Intelligence is 50 + 10 = 60, so its row takes lbl60's colour.
            // Sneak for a Combat Breton is coloured like lbl5.
            Assert.Equal(-16776961, Item("lsvAttribute", "Intelligence").BackColor.ToArgb());
            Assert.Equal(Color.Red.ToArgb(), Item("lsvSkills", "Sneak").BackColor.ToArgb());

            File.Delete(file);
            // The file was deleted first, so SaveColors must write it again from the current label
            // colours before Reopen reads them back.
            m_form.SaveColors();
            Reopen();
            // The colours are compared by ARGB value, because Color equality also compares name
            // and known-color state, which a colour read back from the file may not share.
            Assert.Equal(Color.Red.ToArgb(), Legend("lbl5").ToArgb());
            Assert.Equal(-16776961, Legend("lbl60").ToArgb());
            Assert.Equal(Color.Peru.ToArgb(), Legend("lbl10").ToArgb());
        }
        finally
        {
            File.Delete(file);
        }
    }
}
