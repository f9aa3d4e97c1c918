/*
 * Builds a window that computes a character's starting numbers. It reads race, sex,
 * specialization, attribute and skill rows from data.xml into a typed dataset, shows them in list
 * views, and recalculates attribute, derived and skill values whenever a choice changes. Race, sex
 * and specialization are single-choice checkbox lists, and their selected row feeds UpdateNumbers.
 * Major, minor and favored picks come from +/- buttons, double clicks or drag and drop, and every
 * one of these paths goes through cmdAddDelClick. Item fonts double as state, and values are
 * colored from an editable label palette saved in Colors.cfg, while whole setups are saved to and
 * read from .dat files beside the executable.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.IO;

namespace MW2
{   public class Properties : System.Windows.Forms.Form
    {       private System.Windows.Forms.Label label1;
        /// <summary>
        /// Race, sex and specialization are checkbox lists kept to one checked row, and that row is
        /// also kept selected, because the calculations read SelectedItems, not the check state.
        /// </summary>
        private System.Windows.Forms.ListView lsvRace;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ListView lsvSex;
        private System.Windows.Forms.ListView lsvSpecialization;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ListView lsvAttribute;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ListView lsvSkills;
        private System.Windows.Forms.Label label6;
        /// <summary>
        /// lsvMajor and lsvMinor hold at most five skills each and lsvFavored at most two
        /// attributes; each entry's Tag is the same data row the source item carries.
        /// </summary>
        private System.Windows.Forms.ListView lsvMinor;
        private System.Windows.Forms.Button cmdMinAdd;
        private System.Windows.Forms.Button cmdMinDel;
        private System.Windows.Forms.Button cmdMajDel;
        private System.Windows.Forms.Button cmdMajAdd;
        private System.Windows.Forms.ListView lsvMajor;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button cmdFavDel;
        private System.Windows.Forms.Button cmdFavAdd;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ListView lsvFavored;
        private System.Windows.Forms.Label label9;
        /// <summary>
        /// Its text is a class file name without the extension; choosing an entry loads that file,
        /// and the + button writes the current setup under whatever text is typed.
        /// </summary>
        private System.Windows.Forms.ComboBox cboClass;
        private System.Windows.Forms.Button cmdClassAdd;
        /// <summary>
        /// The twelve labels lbl5 to lbl60 form the color scale: ApplyColor copies a label's
        /// BackColor and ForeColor onto a value row, and each label's Name is its key in
        /// Colors.cfg.
        /// </summary>
        private System.Windows.Forms.Label lbl5;
        private System.Windows.Forms.Label lbl10;
        private System.Windows.Forms.Label lbl15;
        private System.Windows.Forms.Label lbl20;
        private System.Windows.Forms.Label lbl25;
        private System.Windows.Forms.Label lbl30;
        private System.Windows.Forms.Label lbl35;
        private System.Windows.Forms.Label lbl40;
        private System.Windows.Forms.Label lbl45;
        private System.Windows.Forms.Label lbl50;
        private System.Windows.Forms.Label lbl55;
        private System.Windows.Forms.Label lbl60;
        /// <summary>
        /// Holds the scale labels; LoadColors and SaveColors walk its Controls collection to find
        /// them.
        /// </summary>
        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// Filled from data.xml by ConnectData; list item Tags point at its rows, and its Find
        /// methods supply base values and race bonuses.
        /// </summary>
        tdsRace m_tdsRace = new tdsRace();
        /// <summary>
        /// Variants of lsvRace's font, built in Properties_Load before FillLists runs. Assigning
        /// them to list items records membership (bold for major, italic for minor, bold italic for
        /// favored), and the double-click handlers later test it.
        /// </summary>
        Font    m_bold;
        Font    m_italic;
        Font    m_regular;
        Font    m_boldItalic;

        /// <summary>
        /// Set only when a color is accepted in SetColor; Colors.cfg is rewritten on close only
        /// when it is true.
        /// </summary>
        bool m_colorChanged = false;
        bool m_updatingSelection = false;

        private System.ComponentModel.Container components = null;
        
        public Properties()
        {   InitializeComponent();
        }

        protected override void Dispose( bool disposing )
        {   if( disposing && (components != null) )
                components.Dispose();
            base.Dispose( disposing );
        }

        /// <summary>
        /// Lays out the controls and wires events. Several controls share one handler, and the
        /// handlers tell them apart by the sender's Name: the six +/- buttons go to cmdAddDelClick,
        /// the three choice lists to listViewClick_One and listViewCheck_One, and the twelve scale
        /// labels to lblColorClick. Only lsvMajor, lsvMinor and lsvFavored accept drops.
        /// </summary>
        private void InitializeComponent()
        {	System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Properties));
            this.label1 = new System.Windows.Forms.Label();
            this.lsvRace = new System.Windows.Forms.ListView();
            this.lsvSex = new System.Windows.Forms.ListView();
            this.label2 = new System.Windows.Forms.Label();
            this.lsvSpecialization = new System.Windows.Forms.ListView();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lsvAttribute = new System.Windows.Forms.ListView();
            this.lsvSkills = new System.Windows.Forms.ListView();
            this.label5 = new System.Windows.Forms.Label();
            this.lsvMinor = new System.Windows.Forms.ListView();
            this.label6 = new System.Windows.Forms.Label();
            this.cmdMinAdd = new System.Windows.Forms.Button();
            this.cmdMinDel = new System.Windows.Forms.Button();
            this.cmdMajDel = new System.Windows.Forms.Button();
            this.cmdMajAdd = new System.Windows.Forms.Button();
            this.lsvMajor = new System.Windows.Forms.ListView();
            this.label7 = new System.Windows.Forms.Label();
            this.cmdFavDel = new System.Windows.Forms.Button();
            this.cmdFavAdd = new System.Windows.Forms.Button();
            this.lsvFavored = new System.Windows.Forms.ListView();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.cboClass = new System.Windows.Forms.ComboBox();
            this.cmdClassAdd = new System.Windows.Forms.Button();
            this.lbl5 = new System.Windows.Forms.Label();
            this.lbl10 = new System.Windows.Forms.Label();
            this.lbl15 = new System.Windows.Forms.Label();
            this.lbl20 = new System.Windows.Forms.Label();
            this.lbl25 = new System.Windows.Forms.Label();
            this.lbl30 = new System.Windows.Forms.Label();
            this.lbl35 = new System.Windows.Forms.Label();
            this.lbl40 = new System.Windows.Forms.Label();
            this.lbl45 = new System.Windows.Forms.Label();
            this.lbl50 = new System.Windows.Forms.Label();
            this.lbl55 = new System.Windows.Forms.Label();
            this.lbl60 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            //
            // label1
            //
            this.label1.Location = new System.Drawing.Point(8, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 16);
            this.label1.TabIndex = 3;
            this.label1.Text = "Race";
            //
            // lsvRace
            //
            this.lsvRace.CheckBoxes = true;
            this.lsvRace.FullRowSelect = true;
            this.lsvRace.GridLines = true;
            this.lsvRace.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lsvRace.Location = new System.Drawing.Point(8, 48);
            this.lsvRace.MultiSelect = false;
            this.lsvRace.Name = "lsvRace";
            this.lsvRace.Size = new System.Drawing.Size(116, 193);
            this.lsvRace.TabIndex = 4;
            this.lsvRace.View = System.Windows.Forms.View.Details;
            this.lsvRace.Click += new System.EventHandler(this.listViewClick_One);
            this.lsvRace.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listViewCheck_One);

            //
            // lsvSex
            //
            this.lsvSex.CheckBoxes = true;
            this.lsvSex.FullRowSelect = true;
            this.lsvSex.GridLines = true;
            this.lsvSex.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lsvSex.Location = new System.Drawing.Point(128, 48);
            this.lsvSex.MultiSelect = false;
            this.lsvSex.Name = "lsvSex";
            this.lsvSex.Size = new System.Drawing.Size(100, 57);
            this.lsvSex.TabIndex = 8;
            this.lsvSex.View = System.Windows.Forms.View.Details;
            this.lsvSex.Click += new System.EventHandler(this.listViewClick_One);
            this.lsvSex.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listViewCheck_One);
            //
            // label2
            //
            this.label2.Location = new System.Drawing.Point(128, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(44, 16);
            this.label2.TabIndex = 7;
            this.label2.Text = "Sex";
            //
            // lsvSpecialization
            //
            this.lsvSpecialization.CheckBoxes = true;
            this.lsvSpecialization.FullRowSelect = true;
            this.lsvSpecialization.GridLines = true;
            this.lsvSpecialization.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lsvSpecialization.Location = new System.Drawing.Point(128, 124);
            this.lsvSpecialization.MultiSelect = false;
            this.lsvSpecialization.Name = "lsvSpecialization";
            this.lsvSpecialization.Size = new System.Drawing.Size(100, 74);
            this.lsvSpecialization.TabIndex = 10;
            this.lsvSpecialization.View = System.Windows.Forms.View.Details;
            this.lsvSpecialization.Click += new System.EventHandler(this.listViewClick_One);
            this.lsvSpecialization.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listViewCheck_One);
            //
            // label3
            //
            this.label3.Location = new System.Drawing.Point(128, 108);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(84, 16);
            this.label3.TabIndex = 9;
            this.label3.Text = "Specialization";
            //
            // label4
            //
            this.label4.Location = new System.Drawing.Point(8, 244);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(60, 16);
            this.label4.TabIndex = 5;
            this.label4.Text = "Attribute";
            //
            // lsvAttribute
            //
            this.lsvAttribute.FullRowSelect = true;
            this.lsvAttribute.GridLines = true;
            this.lsvAttribute.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lsvAttribute.Location = new System.Drawing.Point(8, 260);
            this.lsvAttribute.MultiSelect = false;
            this.lsvAttribute.Name = "lsvAttribute";
            this.lsvAttribute.Size = new System.Drawing.Size(116, 191);
            this.lsvAttribute.TabIndex = 6;
            this.lsvAttribute.View = System.Windows.Forms.View.Details;
            this.lsvAttribute.DoubleClick += new System.EventHandler(this.lsvAttribute_DoubleClick);
            this.lsvAttribute.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.lsvAttribute_ItemDrag);
            this.lsvAttribute.SelectedIndexChanged += new System.EventHandler(this.lsvAttribute_SelectedIndexChanged);
            //
            // lsvSkills
            //
            this.lsvSkills.FullRowSelect = true;
            this.lsvSkills.GridLines = true;
            this.lsvSkills.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lsvSkills.Location = new System.Drawing.Point(232, 48);
            this.lsvSkills.MultiSelect = false;
            this.lsvSkills.Name = "lsvSkills";
            this.lsvSkills.Size = new System.Drawing.Size(236, 401);
            this.lsvSkills.TabIndex = 24;
            this.lsvSkills.View = System.Windows.Forms.View.Details;
            this.lsvSkills.SelectedIndexChanged += new System.EventHandler(this.lsvSkills_SelectedIndexChanged);
            this.lsvSkills.DoubleClick += new System.EventHandler(this.lsvSkills_DoubleClick);
            this.lsvSkills.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.lsvSkills_ItemDrag);

            //
            // label5
            //
            this.label5.Location = new System.Drawing.Point(232, 32);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(60, 16);
            this.label5.TabIndex = 23;
            this.label5.Text = "Skills";
            //
            // lsvMinor
            //
            this.lsvMinor.AllowDrop = true;
            this.lsvMinor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lsvMinor.FullRowSelect = true;
            this.lsvMinor.GridLines = true;
            this.lsvMinor.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lsvMinor.Location = new System.Drawing.Point(128, 320);
            this.lsvMinor.MultiSelect = false;
            this.lsvMinor.Name = "lsvMinor";
            this.lsvMinor.Size = new System.Drawing.Size(100, 77);
            this.lsvMinor.TabIndex = 18;
            this.lsvMinor.View = System.Windows.Forms.View.Details;
            this.lsvMinor.SelectedIndexChanged += new System.EventHandler(this.lsvMinor_SelectedIndexChanged);
            this.lsvMinor.DoubleClick += new System.EventHandler(this.lsvMajMinFavDoubleClick);
            this.lsvMinor.DragOver += new System.Windows.Forms.DragEventHandler(this.lsvMajMinDragOver);
            this.lsvMinor.DragDrop += new System.Windows.Forms.DragEventHandler(this.lsvMinor_DragDrop);
            //
            // label6
            //
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label6.Location = new System.Drawing.Point(128, 304);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(84, 16);
            this.label6.TabIndex = 15;
            this.label6.Text = "Minor";
            //
            // cmdMinAdd
            //
            this.cmdMinAdd.Location = new System.Drawing.Point(196, 304);
            this.cmdMinAdd.Name = "cmdMinAdd";
            this.cmdMinAdd.Size = new System.Drawing.Size(16, 16);
            this.cmdMinAdd.TabIndex = 16;
            this.cmdMinAdd.Text = "+";
            this.cmdMinAdd.Click += new System.EventHandler(this.cmdAddDelClick);
            //
            // cmdMinDel
            //
            this.cmdMinDel.Location = new System.Drawing.Point(212, 304);
            this.cmdMinDel.Name = "cmdMinDel";
            this.cmdMinDel.Size = new System.Drawing.Size(16, 16);
            this.cmdMinDel.TabIndex = 17;
            this.cmdMinDel.Text = "-";
            this.cmdMinDel.Click += new System.EventHandler(this.cmdAddDelClick);
            //
            // cmdMajDel
            //
            this.cmdMajDel.Location = new System.Drawing.Point(212, 208);
            this.cmdMajDel.Name = "cmdMajDel";
            this.cmdMajDel.Size = new System.Drawing.Size(16, 16);
            this.cmdMajDel.TabIndex = 13;
            this.cmdMajDel.Text = "-";
            this.cmdMajDel.Click += new System.EventHandler(this.cmdAddDelClick);
            //
            // cmdMajAdd
            //
            this.cmdMajAdd.Location = new System.Drawing.Point(196, 208);
            this.cmdMajAdd.Name = "cmdMajAdd";
            this.cmdMajAdd.Size = new System.Drawing.Size(16, 16);
            this.cmdMajAdd.TabIndex = 12;
            this.cmdMajAdd.Text = "+";
            this.cmdMajAdd.Click += new System.EventHandler(this.cmdAddDelClick);
            //
            // lsvMajor
            //
            this.lsvMajor.AllowDrop = true;
            this.lsvMajor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lsvMajor.FullRowSelect = true;
            this.lsvMajor.GridLines = true;
            this.lsvMajor.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lsvMajor.Location = new System.Drawing.Point(128, 224);
            this.lsvMajor.MultiSelect = false;
            this.lsvMajor.Name = "lsvMajor";
            this.lsvMajor.Size = new System.Drawing.Size(100, 77);
            this.lsvMajor.TabIndex = 14;
            this.lsvMajor.View = System.Windows.Forms.View.Details;
            this.lsvMajor.SelectedIndexChanged += new System.EventHandler(this.lsvMajor_SelectedIndexChanged);
            this.lsvMajor.DoubleClick += new System.EventHandler(this.lsvMajMinFavDoubleClick);
            this.lsvMajor.DragOver += new System.Windows.Forms.DragEventHandler(this.lsvMajMinDragOver);
            this.lsvMajor.DragDrop += new System.Windows.Forms.DragEventHandler(this.lsvMajor_DragDrop);
            //
            // label7
            //
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label7.Location = new System.Drawing.Point(128, 208);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(84, 16);
            this.label7.TabIndex = 11;
            this.label7.Text = "Major";
            //
            // cmdFavDel
            //
            this.cmdFavDel.Location = new System.Drawing.Point(212, 400);
            this.cmdFavDel.Name = "cmdFavDel";
            this.cmdFavDel.Size = new System.Drawing.Size(16, 16);
            this.cmdFavDel.TabIndex = 21;
            this.cmdFavDel.Text = "-";
            this.cmdFavDel.Click += new System.EventHandler(this.cmdAddDelClick);
            //
            // cmdFavAdd
            //
            this.cmdFavAdd.Location = new System.Drawing.Point(196, 400);
            this.cmdFavAdd.Name = "cmdFavAdd";
            this.cmdFavAdd.Size = new System.Drawing.Size(16, 16);
            this.cmdFavAdd.TabIndex = 20;
            this.cmdFavAdd.Text = "+";
            this.cmdFavAdd.Click += new System.EventHandler(this.cmdAddDelClick);
            //
            // lsvFavored
            //
            this.lsvFavored.AllowDrop = true;
            this.lsvFavored.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic)), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lsvFavored.FullRowSelect = true;
            this.lsvFavored.GridLines = true;
            this.lsvFavored.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lsvFavored.Location = new System.Drawing.Point(128, 416);
            this.lsvFavored.MultiSelect = false;
            this.lsvFavored.Name = "lsvFavored";
            this.lsvFavored.Size = new System.Drawing.Size(100, 34);
            this.lsvFavored.TabIndex = 22;
            this.lsvFavored.View = System.Windows.Forms.View.Details;
            this.lsvFavored.DoubleClick += new System.EventHandler(this.lsvMajMinFavDoubleClick);
            this.lsvFavored.DragOver += new System.Windows.Forms.DragEventHandler(this.lsvFavored_DragOver);
            this.lsvFavored.DragDrop += new System.Windows.Forms.DragEventHandler(this.lsvFavored_DragDrop);
            this.lsvFavored.SelectedIndexChanged += new System.EventHandler(this.lsvFavored_SelectedIndexChanged);
            //
            // label8
            //
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic)), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label8.Location = new System.Drawing.Point(128, 400);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(84, 16);
            this.label8.TabIndex = 19;
            this.label8.Text = "Favored";
            //
            // label9
            //
            this.label9.Location = new System.Drawing.Point(8, 4);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(36, 16);
            this.label9.TabIndex = 0;
            this.label9.Text = "Class";
            //
            // cboClass
            //
            this.cboClass.Location = new System.Drawing.Point(44, 4);
            this.cboClass.MaxDropDownItems = 20;
            this.cboClass.Name = "cboClass";
            this.cboClass.Size = new System.Drawing.Size(368, 21);
            this.cboClass.TabIndex = 1;
            this.cboClass.SelectedIndexChanged += new System.EventHandler(this.cboClass_SelectedIndexChanged);
            //
            // cmdClassAdd
            //
            this.cmdClassAdd.Location = new System.Drawing.Point(412, 7);
            this.cmdClassAdd.Name = "cmdClassAdd";
            this.cmdClassAdd.Size = new System.Drawing.Size(16, 16);
            this.cmdClassAdd.TabIndex = 2;
            this.cmdClassAdd.Text = "+";
            this.cmdClassAdd.Click += new System.EventHandler(this.cboClassAddDelClick);
            //
            // lbl5
            //
            this.lbl5.BackColor = System.Drawing.Color.Sienna;
            this.lbl5.ForeColor = System.Drawing.Color.Black;
            this.lbl5.Location = new System.Drawing.Point(0, 0);
            this.lbl5.Name = "lbl5";
            this.lbl5.Size = new System.Drawing.Size(18, 20);
            this.lbl5.TabIndex = 36;
            this.lbl5.Text = "5";
            this.lbl5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl5.Click += new System.EventHandler(this.lblColorClick);
            //
            // lbl10
            //
            this.lbl10.BackColor = System.Drawing.Color.Peru;
            this.lbl10.ForeColor = System.Drawing.Color.Black;
            this.lbl10.Location = new System.Drawing.Point(0, 20);
            this.lbl10.Name = "lbl10";
            this.lbl10.Size = new System.Drawing.Size(18, 20);
            this.lbl10.TabIndex = 35;
            this.lbl10.Text = "10";
            this.lbl10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl10.Click += new System.EventHandler(this.lblColorClick);
            //
            // lbl15
            //
            this.lbl15.BackColor = System.Drawing.Color.Goldenrod;
            this.lbl15.ForeColor = System.Drawing.Color.Black;
            this.lbl15.Location = new System.Drawing.Point(0, 40);
            this.lbl15.Name = "lbl15";
            this.lbl15.Size = new System.Drawing.Size(18, 20);
            this.lbl15.TabIndex = 34;
            this.lbl15.Text = "15";
            this.lbl15.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl15.Click += new System.EventHandler(this.lblColorClick);
            //
            // lbl20
            //
            this.lbl20.BackColor = System.Drawing.Color.Gold;
            this.lbl20.ForeColor = System.Drawing.Color.Black;
            this.lbl20.Location = new System.Drawing.Point(0, 60);
            this.lbl20.Name = "lbl20";
            this.lbl20.Size = new System.Drawing.Size(18, 20);
            this.lbl20.TabIndex = 33;
            this.lbl20.Text = "20";
            this.lbl20.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl20.Click += new System.EventHandler(this.lblColorClick);
            //
            // lbl25
            //
            this.lbl25.BackColor = System.Drawing.Color.Yellow;
            this.lbl25.ForeColor = System.Drawing.Color.Black;
            this.lbl25.Location = new System.Drawing.Point(0, 80);
            this.lbl25.Name = "lbl25";
            this.lbl25.Size = new System.Drawing.Size(18, 20);
            this.lbl25.TabIndex = 32;
            this.lbl25.Text = "25";
            this.lbl25.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl25.Click += new System.EventHandler(this.lblColorClick);
            //
            // lbl30
            //
            this.lbl30.BackColor = System.Drawing.Color.GreenYellow;
            this.lbl30.ForeColor = System.Drawing.Color.Black;
            this.lbl30.Location = new System.Drawing.Point(0, 100);
            this.lbl30.Name = "lbl30";
            this.lbl30.Size = new System.Drawing.Size(18, 20);
            this.lbl30.TabIndex = 31;
            this.lbl30.Text = "30";
            this.lbl30.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl30.Click += new System.EventHandler(this.lblColorClick);
            //
            // lbl35
            //
            this.lbl35.BackColor = System.Drawing.Color.Lime;
            this.lbl35.ForeColor = System.Drawing.Color.Black;
            this.lbl35.Location = new System.Drawing.Point(0, 120);
            this.lbl35.Name = "lbl35";
            this.lbl35.Size = new System.Drawing.Size(18, 20);
            this.lbl35.TabIndex = 30;
            this.lbl35.Text = "35";
            this.lbl35.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl35.Click += new System.EventHandler(this.lblColorClick);
            //
            // lbl40
            //
            this.lbl40.BackColor = System.Drawing.Color.MediumSpringGreen;
            this.lbl40.ForeColor = System.Drawing.Color.Black;
            this.lbl40.Location = new System.Drawing.Point(0, 140);
            this.lbl40.Name = "lbl40";
            this.lbl40.Size = new System.Drawing.Size(18, 20);
            this.lbl40.TabIndex = 29;
            this.lbl40.Text = "40";
            this.lbl40.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl40.Click += new System.EventHandler(this.lblColorClick);
            //
            // lbl45
            //
            this.lbl45.BackColor = System.Drawing.Color.Turquoise;
            this.lbl45.ForeColor = System.Drawing.Color.Black;
            this.lbl45.Location = new System.Drawing.Point(0, 160);
            this.lbl45.Name = "lbl45";
            this.lbl45.Size = new System.Drawing.Size(18, 20);
            this.lbl45.TabIndex = 28;
            this.lbl45.Text = "45";
            this.lbl45.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl45.Click += new System.EventHandler(this.lblColorClick);
            //
            // lbl50
            //
            this.lbl50.BackColor = System.Drawing.Color.PaleTurquoise;
            this.lbl50.ForeColor = System.Drawing.Color.Black;
            this.lbl50.Location = new System.Drawing.Point(0, 180);
            this.lbl50.Name = "lbl50";
            this.lbl50.Size = new System.Drawing.Size(18, 20);
            this.lbl50.TabIndex = 27;
            this.lbl50.Text = "50";
            this.lbl50.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl50.Click += new System.EventHandler(this.lblColorClick);
            //
            // lbl55
            //
            this.lbl55.BackColor = System.Drawing.Color.LightCyan;
            this.lbl55.ForeColor = System.Drawing.Color.Black;
            this.lbl55.Location = new System.Drawing.Point(0, 200);
            this.lbl55.Name = "lbl55";
            this.lbl55.Size = new System.Drawing.Size(18, 20);
            this.lbl55.TabIndex = 26;
            this.lbl55.Text = "55";
            this.lbl55.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl55.Click += new System.EventHandler(this.lblColorClick);
            //
            // lbl60
            //
            this.lbl60.BackColor = System.Drawing.Color.AliceBlue;
            this.lbl60.ForeColor = System.Drawing.Color.Black;
            this.lbl60.Location = new System.Drawing.Point(0, 220);
            this.lbl60.Name = "lbl60";
            this.lbl60.Size = new System.Drawing.Size(18, 20);
            this.lbl60.TabIndex = 25;
            this.lbl60.Text = "60";
            this.lbl60.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbl60.Click += new System.EventHandler(this.lblColorClick);
            //
            // panel1
            //
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.lbl10);
            this.panel1.Controls.Add(this.lbl15);
            this.panel1.Controls.Add(this.lbl20);
            this.panel1.Controls.Add(this.lbl25);
            this.panel1.Controls.Add(this.lbl30);
            this.panel1.Controls.Add(this.lbl35);
            this.panel1.Controls.Add(this.lbl40);
            this.panel1.Controls.Add(this.lbl45);
            this.panel1.Controls.Add(this.lbl50);
            this.panel1.Controls.Add(this.lbl55);
            this.panel1.Controls.Add(this.lbl60);
            this.panel1.Controls.Add(this.lbl5);
            this.panel1.Location = new System.Drawing.Point(468, 48);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(22, 244);
            this.panel1.TabIndex = 37;
            //
            // Properties
            //
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(494, 460);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.cmdClassAdd);
            this.Controls.Add(this.cboClass);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.cmdFavDel);
            this.Controls.Add(this.cmdFavAdd);
            this.Controls.Add(this.lsvFavored);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.cmdMajDel);
            this.Controls.Add(this.cmdMajAdd);
            this.Controls.Add(this.lsvMajor);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.cmdMinDel);
            this.Controls.Add(this.cmdMinAdd);
            this.Controls.Add(this.lsvMinor);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.lsvSkills);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lsvAttribute);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lsvSpecialization);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lsvSex);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lsvRace);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Properties";
            this.Text = "Morrowind Character Calculator";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Properties_Closing);
            this.Load += new System.EventHandler(this.Properties_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment for drag and drop and for the common
        /// color dialog that SetColor opens.
        /// </summary>
        [STAThread]
        static void Main() 
        {   Application.Run(new Properties());
        }

        #region Form Events

        /// <summary>
        /// The order matters. The fonts must exist before FillLists assigns them, the dataset must
        /// be read before FillLists enumerates its tables, and saved colors are loaded before any
        /// value gets colored.
        /// </summary>
        private void Properties_Load(object sender, EventArgs e)
        {   m_bold = new Font(lsvRace.Font, FontStyle.Bold);
            m_italic = new Font(lsvRace.Font, FontStyle.Italic);
            m_regular = new Font(lsvRace.Font, FontStyle.Regular);
            m_boldItalic = new Font(lsvRace.Font, (FontStyle.Bold | FontStyle.Italic));

            LoadColors();
            LoadFileList();
            ConnectData();
            FillLists();
        }

        private void Properties_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {   if (m_colorChanged)
                SaveColors();
        }

        #endregion

        #region ConnectData
        /// <summary>
        /// Reads data.xml from the executable's folder and ignores any inline schema, so the typed
        /// dataset's own tables receive the rows.
        /// </summary>
        public void ConnectData()
        {   m_tdsRace.ReadXml(Application.StartupPath + @"\data.xml", XmlReadMode.IgnoreSchema);
        }
        #endregion

        #region FillLists
        /// <summary>
        /// Rebuilds every list from the dataset, clearing items and columns first so the method can
        /// run again. A width of -2 sizes a column to fit its header and contents, and -1 to fit
        /// the contents only.
        /// </summary>
        public void FillLists()
        {   ListViewItem li;

            lsvRace.Items.Clear();
            lsvRace.Columns.Clear();
            lsvRace.Columns.Add("Race", -2, HorizontalAlignment.Left);
            lsvRace.Columns.Add("Beast", -2, HorizontalAlignment.Center);
            foreach (tdsRace.tblRaceRow row in m_tdsRace.tblRace.Rows)
            {   li = lsvRace.Items.Add(row.Name);
                li.Tag = row;
                // The Beast column shows Yes only for an exact "Y"; any other value leaves it
                // blank.
                li.SubItems.Add((row.Beast == "Y") ? "Yes" : "");
            }
            lsvRace.Columns[0].Width = -1;
            lsvRace.Columns[1].Width = -2;

            lsvSex.Items.Clear();
            lsvSex.Columns.Clear();
            lsvSex.Columns.Add("Sex", -2, HorizontalAlignment.Left);
            foreach (tdsRace.tblSexRow row in m_tdsRace.tblSex.Rows)
            {   li = lsvSex.Items.Add(row.Name);
                li.Tag = row;
            }
            lsvSex.Columns[0].Width = -2;

            lsvSpecialization.Items.Clear();
            lsvSpecialization.Columns.Clear();
            lsvSpecialization.Columns.Add("Specialization", -2, HorizontalAlignment.Left);
            foreach (tdsRace.tblSpecializationRow row in m_tdsRace.tblSpecialization.Rows)
            {   li = lsvSpecialization.Items.Add(row.Name);
                li.Tag = row;
            }
            lsvSpecialization.Columns[0].Width = -2;

            lsvAttribute.Items.Clear();
            lsvAttribute.Columns.Clear();
            lsvAttribute.Columns.Add("Attribute", -2, HorizontalAlignment.Left);
            lsvAttribute.Columns.Add("Val", -2, HorizontalAlignment.Right);
            foreach (tdsRace.tblAttributeRow row in m_tdsRace.tblAttribute.Rows)
            {   li = lsvAttribute.Items.Add(row.Name);
                li.Tag = row;
                li.SubItems.Add("-");
            }
            // The four derived rows are appended after the attribute rows and get no Tag. A null
            // Tag is how UpdateAttributes and cmdFavAdd tell them apart from real attributes.
            li = lsvAttribute.Items.Add("Health");
            li.SubItems.Add("-");
            // OR-ing the ARGB values with DarkRed's tints the text; when the default text color is
            // black, the result is DarkRed itself.
            li.ForeColor = Color.FromArgb(li.ForeColor.ToArgb() | Color.DarkRed.ToArgb());
            li = lsvAttribute.Items.Add("Magicka");
            li.SubItems.Add("-");
            li.ForeColor = Color.FromArgb(li.ForeColor.ToArgb() | Color.DarkRed.ToArgb());
            li = lsvAttribute.Items.Add("Fatigue");
            li.SubItems.Add("-");
            li.ForeColor = Color.FromArgb(li.ForeColor.ToArgb() | Color.DarkRed.ToArgb());
            li = lsvAttribute.Items.Add("Encumberance");
            li.SubItems.Add("-");
            li.ForeColor = Color.FromArgb(li.ForeColor.ToArgb() | Color.DarkRed.ToArgb());
            lsvAttribute.Columns[0].Width = -2;
            lsvAttribute.Columns[1].Width = -2;

            lsvSkills.Items.Clear();
            lsvSkills.Columns.Clear();
            lsvSkills.Columns.Add("Skill", -2, HorizontalAlignment.Left);
            lsvSkills.Columns.Add("Type", -2, HorizontalAlignment.Left);
            lsvSkills.Columns.Add("Spec", -2, HorizontalAlignment.Left);
            lsvSkills.Columns.Add("Attr", -2, HorizontalAlignment.Left);
            lsvSkills.Columns.Add("Val", -2, HorizontalAlignment.Right);
            lsvSkills.Columns.Add("Diff", -2, HorizontalAlignment.Right);
            lsvSkills.Columns.Add("Usef", -2, HorizontalAlignment.Right);
            foreach (tdsRace.tblSkillRow row in m_tdsRace.tblSkill.Rows)
            {   li = lsvSkills.Items.Add(row.Name);
                li.Tag = row;
                // Subitems 1 to 3 hold the skill's type, specialization and attribute IDs.
                // UpdateSkills compares subitem 2 with the chosen specialization ID and writes the
                // value into subitem 4.
                li.SubItems.Add(row.SkillTypeID);
                li.SubItems.Add(row.SpecializationID);
                li.SubItems.Add(row.AttributeID);
                li.SubItems.Add("-");
                li.Font = m_bold;
            }
            lsvSkills.Columns[0].Width = 90;
            lsvSkills.Columns[1].Width = 38;
            lsvSkills.Columns[2].Width = 38;
            lsvSkills.Columns[3].Width = 35;
            lsvSkills.Columns[4].Width = 30;
            // Every skill ends up in the regular font, which means neither major nor minor.
            foreach (ListViewItem item in lsvSkills.Items)
                item.Font = m_regular;

            lsvMajor.Items.Clear();
            lsvMajor.Columns.Clear();
            // These lists have no header, so a single column as wide as the client area fills the
            // list.
            lsvMajor.Columns.Add("Skill", lsvMajor.ClientSize.Width, HorizontalAlignment.Left);
            lsvMinor.Items.Clear();
            lsvMinor.Columns.Clear();
            lsvMinor.Columns.Add("Skill", lsvMinor.ClientSize.Width, HorizontalAlignment.Left);
            lsvFavored.Items.Clear();
            lsvFavored.Columns.Clear();
            lsvFavored.Columns.Add("Attribute", lsvFavored.ClientSize.Width, HorizontalAlignment.Left);
        }
        #endregion

        #region ClearChecks
        /// <summary>
        /// Each item that changes raises ItemCheck, so on the three choice lists this also reruns
        /// UpdateNumbers through listViewCheck_One.
        /// </summary>
        public void ClearChecks(ListView listView)
        {   for (int i = 0; i < listView.Items.Count; i++)
                listView.Items[i].Checked = false;
        }
        #endregion

        #region UpdateNumbers
        /// <summary>
        /// Both parts first reset their value column to "-", so an incomplete choice shows dashes
        /// rather than stale numbers.
        /// </summary>
        public void UpdateNumbers()
        {   UpdateAttributes();
            UpdateSkills();
        }
        #endregion

        #region UpdateAttributes
        /// <summary>
        /// Needs both a race and a sex selected. Each attribute's value is the Base from the
        /// race/sex/attribute row, plus 10 if a favored entry has the same name. The derived rows
        /// are then filled from fixed positions, which count on the attribute table giving exactly
        /// eight rows, so that positions 8 to 11 are Health, Magicka, Fatigue and Encumberance.
        /// </summary>
        private void UpdateAttributes()
        {   int val;

            // default all attributes to -
            for (int i = 0; i < lsvAttribute.Items.Count; i++)
                lsvAttribute.Items[i].SubItems[1].Text = "-";

            if ((lsvRace.SelectedItems.Count > 0) &&
                (lsvSex.SelectedItems.Count > 0))
            {   string raceID = ((tdsRace.tblRaceRow)lsvRace.SelectedItems[0].Tag).ID;
                string sexID = ((tdsRace.tblSexRow)lsvSex.SelectedItems[0].Tag).ID;

                foreach (ListViewItem li in lsvAttribute.Items)
                {   if (li.Tag != null)
                    {   string attributeID = ((tdsRace.tblAttributeRow)li.Tag).ID;
                        tdsRace.tbl_Race_Sex_AttributeRow row = m_tdsRace.tbl_Race_Sex_Attribute.FindByRaceIDAttributeIDSexID(raceID, attributeID, sexID);
                        val = row.Base;
                        // Favored entries are matched by display text, not by ID.
                        foreach (ListViewItem li2 in lsvFavored.Items)
                            if (li2.Text == li.Text)
                                val += 10;
                    }
                    else
                        // if tag == null for querying health/magicka/fatigue/encumberance
                        val = 0;
                    li.SubItems[1].Text = val.ToString();
                    // Only positive values get a color; the derived rows, set to 0 just above,
                    // keep their DarkRed text even after their real values are written below.
                    if (val > 0)
                        ApplyColor(li, val);
                }
                
                // Item 8 is the truncated average of items 0 and 5; for example, 40 and 55 give
                // 47.
                val = (Convert.ToInt32(lsvAttribute.Items[0].SubItems[1].Text) +
                    Convert.ToInt32(lsvAttribute.Items[5].SubItems[1].Text)) / 2;
                lsvAttribute.Items[8].SubItems[1].Text = val.ToString();

                // determine health, magicka, fatigue, encumberance
                val = Convert.ToInt32(lsvAttribute.Items[1].SubItems[1].Text) / 2;
                // Item 9 starts as half of item 1, and the race IDs Bre and HiE add a second half.
                // With item 1 at 41, each half is 20, so the result is 20, or 40 for those races.
                if ((raceID == "Bre") || (raceID == "HiE"))
                    val += Convert.ToInt32(lsvAttribute.Items[1].SubItems[1].Text) / 2;
                lsvAttribute.Items[9].SubItems[1].Text = val.ToString();
                // Item 10 is the plain sum of items 0, 2, 3 and 5.
                val = Convert.ToInt32(lsvAttribute.Items[0].SubItems[1].Text) + 
                      Convert.ToInt32(lsvAttribute.Items[2].SubItems[1].Text) + 
                      Convert.ToInt32(lsvAttribute.Items[3].SubItems[1].Text) + 
                      Convert.ToInt32(lsvAttribute.Items[5].SubItems[1].Text);
                lsvAttribute.Items[10].SubItems[1].Text = val.ToString();
                // Item 11 is five times item 0, so 40 gives 200.
                val = Convert.ToInt32(lsvAttribute.Items[0].SubItems[1].Text) * 5;
                lsvAttribute.Items[11].SubItems[1].Text = val.ToString();
            }
        }
        #endregion

        #region UpdateSkills
        /// <summary>
        /// Needs a race and a specialization selected. Each skill starts at 5, gains 5 when its
        /// specialization matches, gains the race bonus when a race/skill row exists, and gains 15
        /// if major or 10 if minor. For example, a matching specialization, a race bonus of 10 and
        /// major status give 5 + 5 + 10 + 15 = 35, which is colored by lbl35.
        /// </summary>
        private void UpdateSkills()
        {   int val;
            
            // default all skills to -
            for (int i = 0; i < lsvSkills.Items.Count; i++)
                lsvSkills.Items[i].SubItems[4].Text = "-";

            if ((lsvRace.SelectedItems.Count > 0) &&
                (lsvSpecialization.SelectedItems.Count > 0))
            {   string raceID = ((tdsRace.tblRaceRow)lsvRace.SelectedItems[0].Tag).ID;
                string specID = ((tdsRace.tblSpecializationRow)lsvSpecialization.SelectedItems[0].Tag).ID;
                foreach (ListViewItem li in lsvSkills.Items)
                {   val = 5;
                    string skillID = ((tdsRace.tblSkillRow)li.Tag).ID;
                    if (li.SubItems[2].Text == specID)
                        val += 5;

                    tdsRace.tbl_Race_SkillRow row = m_tdsRace.tbl_Race_Skill.FindByRaceIDSkillID(raceID, skillID);
                    // A race with no row for this skill adds nothing.
                    if (row != null)
                        val += row.Bonus;

                    foreach (ListViewItem li2 in lsvMajor.Items)
                        if (li2.Text == li.Text)
                            val += 15;

                    foreach (ListViewItem li2 in lsvMinor.Items)
                        if (li2.Text == li.Text)
                            val += 10;

                    li.SubItems[4].Text = val.ToString();
                    ApplyColor(li, val);
                }
            }
        }
        #endregion

        #region ApplyColor
        /// <summary>
        /// Picks the scale label by rounding the value up to the next multiple of 5 and copies both
        /// of its colors: 23 uses lbl25, 5 or less uses lbl5, and anything above 55 uses lbl60. The
        /// colors are read from the labels at call time, so an edited label changes the coloring on
        /// the next UpdateNumbers.
        /// </summary>
        private void ApplyColor(ListViewItem item, int val)
        {   Label lbl;
            if (val <= 5)
                lbl = lbl5;
            else if (val <= 10)
                lbl = lbl10;
            else if (val <= 15)
                lbl = lbl15;
            else if (val <= 20)
                lbl = lbl20;
            else if (val <= 25)
                lbl = lbl25;
            else if (val <= 30)
                lbl = lbl30;
            else if (val <= 35)
                lbl = lbl35;
            else if (val <= 40)
                lbl = lbl40;
            else if (val <= 45)
                lbl = lbl45;
            else if (val <= 50)
                lbl = lbl50;
            else if (val <= 55)
                lbl = lbl55;
            else
                lbl = lbl60;
            item.BackColor = lbl.BackColor;
            item.ForeColor = lbl.ForeColor;
        }
        #endregion

        #region ReadWriteClass
        /// <summary>
        /// Overwrites &lt;class&gt;.dat in the executable's folder with one "Label:  text" line for
        /// each checked choice and each major, minor and favored entry. When the name equals its
        /// upper-case form, such as "ABC", race and sex are left out, so loading that file keeps
        /// the current race and sex; a name like "Abc" stores them.
        /// </summary>
        private void WriteClass()
        {   if (cboClass.Text != "")
            {   StreamWriter sw = new StreamWriter(Path.Combine(Application.StartupPath, cboClass.Text + ".dat"), false);
                if (cboClass.Text.ToUpper() != cboClass.Text)
                {   foreach (ListViewItem li in lsvRace.Items)
                        if (li.Checked)
                            sw.WriteLine("Race:  " + li.Text);
                    foreach (ListViewItem li in lsvSex.Items)
                        if (li.Checked)
                            sw.WriteLine("Sex:  " + li.Text);
                }
                foreach (ListViewItem li in lsvSpecialization.Items)
                    if (li.Checked)
                        sw.WriteLine("Specialization:  " + li.Text);
                // Entries are written in list order, and ReadClass replays them in that order
                // through the same add handler.
                foreach (ListViewItem li in lsvMajor.Items)
                    sw.WriteLine("Major:  " + li.Text);
                foreach (ListViewItem li in lsvMinor.Items)
                    sw.WriteLine("Minor:  " + li.Text);
                foreach (ListViewItem li in lsvFavored.Items)
                    sw.WriteLine("Favored:  " + li.Text);
                sw.Close();
            }
        }

        /// <summary>
        /// Resets the choices the file can set, then replays each line. Checking a choice raises
        /// ItemCheck, which selects the row and recalculates. Major, minor and favored entries are
        /// added by selecting the matching source row and calling cmdAddDelClick with the matching
        /// + button, exactly as a click would. Lines with unknown labels fall through the switch
        /// and are ignored.
        /// </summary>
        private void ReadClass()
        {   if (cboClass.Text != "")
            {   StreamReader sr = new StreamReader(Path.Combine(Application.StartupPath, cboClass.Text + ".dat"));
                // Same upper-case rule as WriteClass: for such names, race and sex are neither
                // cleared nor restored.
                if (cboClass.Text.ToUpper() != cboClass.Text)
                {   ClearChecks(lsvRace);
                    ClearChecks(lsvSex);
                }
                ClearChecks(lsvSpecialization);
                lsvMajor.Items.Clear();
                lsvMinor.Items.Clear();
                lsvFavored.Items.Clear();
                // Fonts go back to regular because the lists whose membership they mark were just
                // emptied.
                foreach (ListViewItem li in lsvSkills.Items)
                    li.Font = m_regular;
                foreach (ListViewItem li in lsvAttribute.Items)
                    li.Font = m_regular;

                string line = "";
                string label = "";
                string text = "";
                int ind = 0;
                do
                {   line = sr.ReadLine();
                    if (line != null)
                    {   ind = line.IndexOf(':');
                        label = line.Substring(0, ind);
                        text = line.Substring(ind+3, line.Length-ind-3);
                        switch(label)
                        {   case "Race":
                                if (cboClass.Text.ToUpper() != cboClass.Text)
                                {   foreach (ListViewItem li in lsvRace.Items)
                                        if (li.Text == text)
                                            li.Checked = true;
                                }
                                break;

                            case "Sex":
                                if (cboClass.Text.ToUpper() != cboClass.Text)
                                {   foreach (ListViewItem li in lsvSex.Items)
                                        if (li.Text == text)
                                            li.Checked = true;
                                }
                                break;

                            case "Specialization":
                                foreach (ListViewItem li in lsvSpecialization.Items)
                                    if (li.Text == text)
                                        li.Checked = true;
                                break;

                            case "Major":
                                foreach (ListViewItem li in lsvSkills.Items)
                                    if (li.Text == text)
                                    {   li.Selected = true;
                                        cmdAddDelClick(cmdMajAdd, new System.EventArgs());
                                    }
                                break;

                            case "Minor":
                                foreach (ListViewItem li in lsvSkills.Items)
                                    if (li.Text == text)
                                    {   li.Selected = true;
                                        cmdAddDelClick(cmdMinAdd, new System.EventArgs());
                                    }
                                break;

                            case "Favored":
                                foreach (ListViewItem li in lsvAttribute.Items)
                                    if (li.Text == text)
                                    {   li.Selected = true;
                                        cmdAddDelClick(cmdFavAdd, new System.EventArgs());
                                    }
                                break;
                        }
                    }
                } while (line != null);
                sr.Close();
            }
        }
        #endregion

        #region FileListRoutines
        /// <summary>
        /// Lists every .dat file beside the executable with its four-character extension cut off,
        /// so "Abc.dat" shows as "Abc".
        /// </summary>
        private void LoadFileList()
        {   cboClass.Items.Clear();
            DirectoryInfo di = new DirectoryInfo(Application.StartupPath);
            FileInfo[] files = di.GetFiles("*.dat");
            foreach (FileInfo file in files)
                cboClass.Items.Add(file.Name.Substring(0, file.Name.Length - 4));
        }
        #endregion

        #region Color Routines
        /// <summary>
        /// Applies Colors.cfg, if present, to the scale labels. Lines are parsed like class-file
        /// lines, and the label is matched by Name. The value is either a known color name or a
        /// signed ARGB integer; a leading minus marks the integer form, because an opaque color's
        /// alpha sets the top bit and makes the int negative.
        /// </summary>
        public void LoadColors()
        {   DirectoryInfo di = new DirectoryInfo(Application.StartupPath);
            FileInfo[] files = di.GetFiles("Colors.cfg");
            if (files.Length > 0)
            {   StreamReader sr = new StreamReader(Path.Combine(Application.StartupPath, "Colors.cfg"));
                string line = "";
                string label = "";
                string text = "";
                int ind = 0;

                do
                {   line = sr.ReadLine();
                    if (line != null)
                    {   ind = line.IndexOf(':');
                        label = line.Substring(0, ind);
                        text = line.Substring(ind+3, line.Length-ind-3);
                    
                        foreach (Control c in panel1.Controls)
                        {   if (c is Label)
                            {   Label lbl = (Label) c;
                                if (lbl.Name == label)
                                {   if (text.Substring(0, 1) == "-")
                                        lbl.BackColor = Color.FromArgb(Convert.ToInt32(text));
                                    else
                                        lbl.BackColor = Color.FromName(text);
                                    // Label names are unique, so the search stops at the first
                                    // match.
                                    break;
                                }
                            }
                        }
                    }
                } while (line != null);
                sr.Close();
            }
        }

        /// <summary>
        /// Rewrites Colors.cfg from the scale labels, writing a known color by name and any other
        /// color as its ARGB integer, the two forms LoadColors reads back.
        /// </summary>
        public void SaveColors()
        {   StreamWriter sw = new StreamWriter(Path.Combine(Application.StartupPath, "Colors.cfg"), false);
            Label lbl;
            int backColor;
            foreach (Control c in panel1.Controls)
                if (c is Label)
                {   lbl = (Label) c;
                    backColor = lbl.BackColor.ToArgb();
                    if (backColor != -2171418)
                    {   if (lbl.BackColor.IsKnownColor)
                            sw.WriteLine(lbl.Name + ":  " + lbl.BackColor.ToKnownColor().ToString());
                        else
                            sw.WriteLine(lbl.Name + ":  " + backColor.ToString());
                    }
                }
            sw.Close();
        }

        /// <summary>
        /// Opens the color dialog on the label's current color. On OK, the label takes the new
        /// color, the change flag is set so the palette is saved on close, and UpdateNumbers
        /// recolors every value at once.
        /// </summary>
        private void SetColor(Label lblColor)
        {   ColorDialog dlg = new ColorDialog();
            dlg.Color = lblColor.BackColor;
            dlg.AllowFullOpen = true;
            dlg.AnyColor = true;
            dlg.FullOpen = true;
            DialogResult result = dlg.ShowDialog(this);
            if (result == DialogResult.OK)
            {   m_colorChanged = true;
                lblColor.BackColor = dlg.Color;
                UpdateNumbers();
            }
        }
        #endregion

        #region Event Procedures

        #region listViewClick_One
        /// <summary>
        /// Clicking a row makes it the only checked one; MultiSelect is off, so at most one row is
        /// selected.
        /// </summary>
        private void listViewClick_One(object sender, System.EventArgs e)
        {   ListView lstView = (ListView)sender;

            ClearChecks(lstView);
            if (lstView.SelectedItems.Count > 0)
                lstView.SelectedItems[0].Checked = true;
        }
        #endregion

        #region listViewCheck_One
        /// <summary>
        /// ItemCheck fires before the new state is applied, so clearing all checks here does not
        /// undo the row being checked. That row is also selected, because the calculations read the
        /// selection. Unchecking still recalculates but leaves the selection as it was.
        /// </summary>
        private void listViewCheck_One(object sender, ItemCheckEventArgs e)
        {   ListView lstView = (ListView)sender;

            if (e.NewValue == CheckState.Checked)
            {   ClearChecks(lstView);
                lstView.Items[e.Index].Selected = true;
            }
            UpdateNumbers();
        }
        #endregion

        #region cmdAddDelClick
        /// <summary>
        /// Dispatches on the button's Name, so programmatic callers pass the button whose action
        /// they want. An add first removes any copy of the item from the target list (and for
        /// skills, from the other skill list too), so a skill moves instead of appearing twice. It
        /// then adds the item if the target holds fewer than 5 entries (2 for favored), marks the
        /// source row's font and selects the new entry. A delete removes the selected entry, gives
        /// the source row back its regular font and selects it. Every path ends with UpdateNumbers.
        /// </summary>
        private void cmdAddDelClick(object sender, System.EventArgs e)
        {   ListViewItem li;
            string skillText;

            switch(((Button)sender).Name)
            {   case "cmdMajAdd":
                    if (lsvSkills.SelectedItems.Count > 0)
                    {   skillText = lsvSkills.SelectedItems[0].Text;
                        foreach (ListViewItem li2 in lsvMajor.Items)
                            if (li2.Text == skillText)
                                li2.Remove();
                        foreach (ListViewItem li2 in lsvMinor.Items)
                            if (li2.Text == skillText)
                                li2.Remove();
                        if ((lsvMajor.Items.Count < 5) &&
                            (lsvSkills.SelectedItems.Count > 0))
                        {   li = lsvMajor.Items.Add(skillText);
                            li.Tag = lsvSkills.SelectedItems[0].Tag;
                            lsvSkills.SelectedItems[0].Font = m_bold;
                            li.Selected = true;
                        }
                    }
                    break;

                case "cmdMajDel":
                    if (lsvMajor.SelectedItems.Count > 0)
                    {   skillText = lsvMajor.SelectedItems[0].Text;
                        lsvMajor.SelectedItems[0].Remove();
                        foreach (ListViewItem li2 in lsvSkills.Items)
                            if (li2.Text == skillText)
                            {   li2.Font = m_regular;
                                li2.Selected = true;
                                break;
                            }
                    }
                    break;

                case "cmdMinAdd":
                    if (lsvSkills.SelectedItems.Count > 0)
                    {   skillText = lsvSkills.SelectedItems[0].Text;
                        foreach (ListViewItem li2 in lsvMajor.Items)
                            if (li2.Text == skillText)
                                li2.Remove();
                        foreach (ListViewItem li2 in lsvMinor.Items)
                            if (li2.Text == skillText)
                                li2.Remove();
                        if ((lsvMinor.Items.Count < 5) &&
                            (lsvSkills.SelectedItems.Count > 0))
                        {   li = lsvMinor.Items.Add(skillText);
                            li.Tag = lsvSkills.SelectedItems[0].Tag;
                            lsvSkills.SelectedItems[0].Font = m_italic;
                            li.Selected = true;
                        }
                    }
                    break;

                case "cmdMinDel":
                    if (lsvMinor.SelectedItems.Count > 0)
                    {   skillText = lsvMinor.SelectedItems[0].Text;
                        lsvMinor.SelectedItems[0].Remove();
                        foreach (ListViewItem li2 in lsvSkills.Items)
                            if (li2.Text == skillText)
                            {   li2.Font = m_regular;
                                li2.Selected = true;
                                break;
                            }
                    }
                    break;

                case "cmdFavAdd":
                    // Rows without a Tag, which are the four derived values, cannot be favored.
                    if ((lsvAttribute.SelectedItems.Count > 0) &&
                        (lsvAttribute.SelectedItems[0].Tag != null))
                    {   skillText = lsvAttribute.SelectedItems[0].Text;
                        foreach (ListViewItem li2 in lsvFavored.Items)
                            if (li2.Text == skillText)
                                li2.Remove();
                        // Re-adding an attribute that is already favored takes it out and appends
                        // it again, so it moves to the end of the list.
                        if ((lsvFavored.Items.Count < 2) &&
                            (lsvAttribute.SelectedItems.Count > 0))
                        {   li = lsvFavored.Items.Add(skillText);
                            li.Tag = lsvAttribute.SelectedItems[0].Tag;
                            lsvAttribute.SelectedItems[0].Font = m_boldItalic;
                            li.Selected = true;
                        }
                    }
                    break;

                case "cmdFavDel":
                    if (lsvFavored.SelectedItems.Count > 0)
                    {   skillText = lsvFavored.SelectedItems[0].Text;
                        lsvFavored.SelectedItems[0].Remove();
                        foreach (ListViewItem li2 in lsvAttribute.Items)
                            if (li2.Text == skillText)
                            {   li2.Font = m_regular;
                                li2.Selected = true;
                                break;
                            }
                    }
                    break;
            }
            UpdateNumbers();
        }
        #endregion

        #region cboClassAddDelClick
        /// <summary>
        /// Saves the current setup under the combo box text, then rereads the folder so a new name
        /// appears in the list.
        /// </summary>
        private void cboClassAddDelClick(object sender, System.EventArgs e)
        {   switch(((Button)sender).Name)
            {   case "cmdClassAdd":
                    WriteClass();
                    LoadFileList();
                    break;

                case "cmdClassDel":
                    break;
            }
        }
        #endregion

        #region cboClass_SelectedIndexChanged
        /// <summary>
        /// Any change of selection reloads the chosen class file, which replaces the current
        /// choices.
        /// </summary>
        private void cboClass_SelectedIndexChanged(object sender, System.EventArgs e)
        {   ReadClass();
        }
        #endregion

        #region lblColorClick
        private void lblColorClick(object sender, System.EventArgs e)
        {   SetColor((Label)sender);
        }
        #endregion

        #region lsvAttribute_ItemDrag
        /// <summary>
        /// The ListViewItem itself is the drag data, offered as a copy.
        /// </summary>
        private void lsvAttribute_ItemDrag(object sender, ItemDragEventArgs e)
        {   lsvAttribute.Focus();
            lsvAttribute.DoDragDrop(e.Item, DragDropEffects.Copy);
        }
        #endregion

        #region lsvMajMinDragOver
        /// <summary>
        /// Accepts the drop only when the data is a list item whose Tag is a skill row, so
        /// attributes cannot be dropped on the major or minor list.
        /// </summary>
        private void lsvMajMinDragOver(object sender, DragEventArgs e)
        {   ListViewItem lvi = e.Data.GetData(e.Data.GetFormats(true)[0]) as ListViewItem;
            if ((lvi != null) && (lvi.Tag != null) && 
                (lvi.Tag is tdsRace.tblSkillRow))
                e.Effect = DragDropEffects.Copy;
        }
        #endregion

        #region lsvMinorDragDrop
        /// <summary>
        /// Apart from the type check, the drop ignores the dragged item; the add handler works from
        /// lsvSkills' current selection.
        /// </summary>
        private void lsvMinor_DragDrop(object sender, DragEventArgs e)
        {   ListViewItem lvi = e.Data.GetData(e.Data.GetFormats(true)[0]) as ListViewItem;
            if ((lvi != null) && (lvi.Tag != null) && 
                (lvi.Tag is tdsRace.tblSkillRow))
                cmdAddDelClick(cmdMinAdd, new System.EventArgs());
        }
        #endregion

        #region lsvMajorDragDrop
        private void lsvMajor_DragDrop(object sender, DragEventArgs e)
        {   ListViewItem lvi = e.Data.GetData(e.Data.GetFormats(true)[0]) as ListViewItem;
            if ((lvi != null) && (lvi.Tag != null) && 
                (lvi.Tag is tdsRace.tblSkillRow))
                cmdAddDelClick(cmdMajAdd, new System.EventArgs());
        }
        #endregion

        #region lsvSkills_ItemDrag
        private void lsvSkills_ItemDrag(object sender, ItemDragEventArgs e)
        {   lsvSkills.Focus();
            lsvSkills.DoDragDrop(e.Item, DragDropEffects.Copy);
        }
        #endregion

        #region lsvFavoredDragOver
        /// <summary>
        /// Only attribute rows with a Tag are accepted, which keeps out skills and the derived
        /// rows.
        /// </summary>
        private void lsvFavored_DragOver(object sender, DragEventArgs e)
        {   ListViewItem lvi = e.Data.GetData(e.Data.GetFormats(true)[0]) as ListViewItem;
            if ((lvi != null) && (lvi.Tag != null) && 
                (lvi.Tag is tdsRace.tblAttributeRow))
                e.Effect = DragDropEffects.Copy;
        }
        #endregion

        #region lsvFavoredDragDrop
        private void lsvFavored_DragDrop(object sender, DragEventArgs e)
        {   ListViewItem lvi = e.Data.GetData(e.Data.GetFormats(true)[0]) as ListViewItem;
            if ((lvi != null) && (lvi.Tag != null) && 
                (lvi.Tag is tdsRace.tblAttributeRow))
                cmdAddDelClick(cmdFavAdd, new System.EventArgs());
        }
        #endregion

        #region lsvMajMinFavDoubleClick
        /// <summary>
        /// Double-clicking an entry in a pick list removes it through the matching - button's path.
        /// </summary>
        private void lsvMajMinFavDoubleClick(object sender, System.EventArgs e)
        {   ListView lv = (ListView)sender;
            if (lv.SelectedItems.Count > 0)
            {   switch(lv.Name)
                {   case "lsvMajor":
                        cmdAddDelClick(cmdMajDel, new System.EventArgs());
                        break;
                    case "lsvMinor":
                        cmdAddDelClick(cmdMinDel, new System.EventArgs());
                        break;
                    case "lsvFavored":
                        cmdAddDelClick(cmdFavDel, new System.EventArgs());
                        break;
                }
            }
        }
        #endregion

        #region lsvAttribute_DoubleClick
        /// <summary>
        /// Favored attributes carry the bold-italic font, so a double click adds only an attribute
        /// that is not yet favored; derived rows then fail the Tag check inside the add.
        /// </summary>
        private void lsvAttribute_DoubleClick(object sender, System.EventArgs e)
        {   if (!lsvAttribute.SelectedItems[0].Font.Bold)
                cmdAddDelClick(cmdFavAdd, new System.EventArgs());
        }
        #endregion

        #region lsvSkills_DoubleClick
        /// <summary>
        /// The font tells where a skill currently is. A bold (major) skill moves to minor if there
        /// is room. Any other skill goes to major, or to minor once major is full, so an italic
        /// (minor) skill moves up to major whenever major has room.
        /// </summary>
        private void lsvSkills_DoubleClick(object sender, System.EventArgs e)
        {   if (lsvSkills.SelectedItems[0].Font.Bold)
            {   if (lsvMinor.Items.Count < 5)
                    cmdAddDelClick(cmdMinAdd, new System.EventArgs());
            }
            else
            {   if (lsvMajor.Items.Count < 5)
                    cmdAddDelClick(cmdMajAdd, new System.EventArgs());
                else
                    cmdAddDelClick(cmdMinAdd, new System.EventArgs());
            }
        }
        #endregion

        #region lsvAttribute_SelectedIndexChanged
        private void lsvAttribute_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }
        #endregion

        #region lsvSkills_SelectedIndexChanged
        private void lsvSkills_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }
        #endregion

        #region lsvMajor_SelectedIndexChanged
        private void lsvMajor_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }
        #endregion

        #region lsvMinor_SelectedIndexChanged
        private void lsvMinor_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }
        #endregion

        #region lsvFavored_SelectedIndexChanged
        private void lsvFavored_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }
        #endregion
        #endregion
    }
}
