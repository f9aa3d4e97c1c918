/*
 * Builds a DataSet of seven tables whose rows come out as specific DataRow subclasses, so callers
 * read fields through typed properties instead of indexing by column name. tdsTable makes every
 * listed column a string and can add one int column. It overrides GetRowType and NewRowFromBuilder
 * so the DataTable creates the row class passed to it. The two link tables set composite primary
 * keys, which their finders need for Rows.Find. Row properties read columns by name and cast, so
 * the column strings in the constructors must match the property names.
 */
using System;
using System.Data;

namespace MW2
{   // The typed DataSet that ConnectData fills from data.xml; written by hand
    // with only the tables, rows and finders that the form calls.
    public class tdsRace : DataSet
    {   public readonly tdsTable tblRace;
        public readonly tdsTable tblSex;
        public readonly tdsTable tblSpecialization;
        public readonly tdsTable tblAttribute;
        public readonly tdsTable tblSkill;
        public readonly tbl_Race_Sex_AttributeDataTable tbl_Race_Sex_Attribute;
        public readonly tbl_Race_SkillDataTable tbl_Race_Skill;

        public tdsRace()
        {   DataSetName = "tdsRace";
            // Every column listed here is string-typed, so IDs such as "1" match only as strings,
            // never as numbers; tblRace gets ID, Name and Beast and has no int column.
            tblRace = new tdsTable("tblRace", typeof(tblRaceRow), "ID Name Beast", null);
            tblSex = new tdsTable("tblSex", typeof(tblSexRow), "ID Name", null);
            tblSpecialization = new tdsTable("tblSpecialization", typeof(tblSpecializationRow), "ID Name", null);
            tblAttribute = new tdsTable("tblAttribute", typeof(tblAttributeRow), "ID Name", null);
            tblSkill = new tdsTable("tblSkill", typeof(tblSkillRow), "ID Name SkillTypeID SpecializationID AttributeID", null);
            tbl_Race_Sex_Attribute = new tbl_Race_Sex_AttributeDataTable();
            tbl_Race_Skill = new tbl_Race_SkillDataTable();
            // The table names passed above are how the DataSet matches tables when it is filled,
            // so they must equal the names in the source.
            Tables.AddRange(new DataTable[] {tblRace, tblSex, tblSpecialization, tblAttribute, tblSkill, tbl_Race_Sex_Attribute, tbl_Race_Skill});
        }

        #region Tables
        public class tdsTable : DataTable
        {   Type m_rowType;

            // columns: string columns by name; intColumn: one int column, or null
            public tdsTable(string name, Type rowType, string columns, string intColumn) : base(name)
            {   m_rowType = rowType;
                // Each space-separated token becomes one string column, in order; "RaceID SkillID"
                // gives two columns.
                foreach (string column in columns.Split(' '))
                    Columns.Add(column, typeof(string));
                // The int column is added after all the string columns.
                if (intColumn != null)
                    Columns.Add(intColumn, typeof(int));
            }

            /// <summary>
            /// This must name the same class that NewRowFromBuilder creates, or the DataTable's row
            /// type and its actual rows disagree.
            /// </summary>
            protected override Type GetRowType()
            {   return m_rowType;
            }

            /// <summary>
            /// Reflection calls the row class's public constructor that takes a DataRowBuilder;
            /// each row class below defines one, and a class without it makes CreateInstance throw.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {   return (DataRow)Activator.CreateInstance(m_rowType, new object[] {builder});
            }
        }

        public class tbl_Race_Sex_AttributeDataTable : tdsTable
        {   public tbl_Race_Sex_AttributeDataTable() : base("tbl_Race_Sex_Attribute", typeof(tbl_Race_Sex_AttributeRow), "RaceID AttributeID SexID", "Base")
            {   PrimaryKey = new DataColumn[] {Columns["RaceID"], Columns["AttributeID"], Columns["SexID"]};
            }

            public tbl_Race_Sex_AttributeRow FindByRaceIDAttributeIDSexID(string raceID, string attributeID, string sexID)
            {   return (tbl_Race_Sex_AttributeRow)Rows.Find(new object[] {raceID, attributeID, sexID});
            }
        }

        public class tbl_Race_SkillDataTable : tdsTable
        {   public tbl_Race_SkillDataTable() : base("tbl_Race_Skill", typeof(tbl_Race_SkillRow), "RaceID SkillID", "Bonus")
            {   PrimaryKey = new DataColumn[] {Columns["RaceID"], Columns["SkillID"]};
            }

            public tbl_Race_SkillRow FindByRaceIDSkillID(string raceID, string skillID)
            {   return (tbl_Race_SkillRow)Rows.Find(new object[] {raceID, skillID});
            }
        }
        #endregion

        #region Rows
        public class tdsRow : DataRow
        {   public tdsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string ID
            {   get { return (string)this["ID"]; }
            }

            public string Name
            {   get { return (string)this["Name"]; }
            }
        }

        public class tblRaceRow : tdsRow
        {   public tblRaceRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string Beast
            {   get { return (string)this["Beast"]; }
            }
        }

        public class tblSexRow : tdsRow
        {   public tblSexRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class tblSpecializationRow : tdsRow
        {   public tblSpecializationRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class tblAttributeRow : tdsRow
        {   public tblAttributeRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class tblSkillRow : tdsRow
        {   public tblSkillRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string SkillTypeID
            {   get { return (string)this["SkillTypeID"]; }
            }

            public string SpecializationID
            {   get { return (string)this["SpecializationID"]; }
            }

            public string AttributeID
            {   get { return (string)this["AttributeID"]; }
            }
        }

        /// <summary>
        /// This derives from DataRow directly because the link tables have no ID or Name column.
        /// </summary>
        public class tbl_Race_Sex_AttributeRow : DataRow
        {   public tbl_Race_Sex_AttributeRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Base
            {   get { return (int)this["Base"]; }
            }
        }

        public class tbl_Race_SkillRow : DataRow
        {   public tbl_Race_SkillRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Bonus
            {   get { return (int)this["Bonus"]; }
            }
        }
        #endregion
    }
}
