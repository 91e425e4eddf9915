#pragma warning disable 1591

namespace BridaZa {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.Serializable()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [global::System.Xml.Serialization.XmlRootAttribute("bridazaDataSet")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    public partial class bridazaDataSet : global::System.Data.DataSet {
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedTableSchema")]
        public partial class slownik_korp_ptDataTable : global::System.Data.TypedTableBase<slownik_korp_ptRow> {
            
            private global::System.Data.DataColumn columnsfera;
            
            private global::System.Data.DataColumn columnUST3_CelOgolny;
            
            private global::System.Data.DataColumn columnUST5A_TekstDefPozWieku;
            
            private global::System.Data.DataColumn columnUST6A_TekstPDPozytywny;
            
            private global::System.Data.DataColumn columnUST6B_TekstPDNegatywny;
            
            private global::System.Data.DataColumn columnWM1_11CelSzcz1;
            
            private global::System.Data.DataColumn columnWM1_11CelSzcz2;
            
            private global::System.Data.DataColumn columnWM1_11CelSzcz3;
            
            private global::System.Data.DataColumn columnWM1_11CelSzcz4;
            
            private global::System.Data.DataColumn columnWM1_11CelSzcz5;
            
            private global::System.Data.DataColumn columnWM1_11CelSzcz6;
            
            private global::System.Data.DataColumn columnWM12_35CelSzcz1;
            
            private global::System.Data.DataColumn columnWM12_35CelSzcz2;
            
            private global::System.Data.DataColumn columnWM12_35CelSzcz3;
            
            private global::System.Data.DataColumn columnWM12_35CelSzcz4;
            
            private global::System.Data.DataColumn columnWM12_35CelSzcz5;
            
            private global::System.Data.DataColumn columnWM12_35CelSzcz6;
            
            private global::System.Data.DataColumn columnWR3_5CelSzcz1;
            
            private global::System.Data.DataColumn columnWR3_5CelSzcz2;
            
            private global::System.Data.DataColumn columnWR3_5CelSzcz3;
            
            private global::System.Data.DataColumn columnWR3_5CelSzcz4;
            
            private global::System.Data.DataColumn columnWR3_5CelSzcz5;
            
            private global::System.Data.DataColumn columnWR3_5CelSzcz6;
            
            private global::System.Data.DataColumn columnWR6_9CelSzcz1;
            
            private global::System.Data.DataColumn columnWR6_9CelSzcz2;
            
            private global::System.Data.DataColumn columnWR6_9CelSzcz3;
            
            private global::System.Data.DataColumn columnWR6_9CelSzcz4;
            
            private global::System.Data.DataColumn columnWR6_9CelSzcz5;
            
            private global::System.Data.DataColumn columnWR6_9CelSzcz6;
            
            private global::System.Data.DataColumn columnMSC_1_2UST5B;
            
            private global::System.Data.DataColumn columnMSC_1_2OdpPN1;
            
            private global::System.Data.DataColumn columnMSC_1_2OdpPN2;
            
            private global::System.Data.DataColumn columnMSC_1_2OdpPN3;
            
            private global::System.Data.DataColumn columnMSC_1_2OdpPN4;
            
            private global::System.Data.DataColumn columnMSC_1_2OdpPN5;
            
            private global::System.Data.DataColumn columnMSC_1_2OdpPN6;
            
            private global::System.Data.DataColumn columnMSC_3_5UST5B;
            
            private global::System.Data.DataColumn columnMSC_3_5OdpPN1;
            
            private global::System.Data.DataColumn columnMSC_3_5OdpPN2;
            
            private global::System.Data.DataColumn columnMSC_3_5OdpPN3;
            
            private global::System.Data.DataColumn columnMSC_3_5OdpPN4;
            
            private global::System.Data.DataColumn columnMSC_3_5OdpPN5;
            
            private global::System.Data.DataColumn columnMSC_3_5OdpPN6;
            
            private global::System.Data.DataColumn columnMSC_6_8UST5B;
            
            private global::System.Data.DataColumn columnMSC_6_8OdpPN1;
            
            private global::System.Data.DataColumn columnMSC_6_8OdpPN2;
            
            private global::System.Data.DataColumn columnMSC_6_8OdpPN3;
            
            private global::System.Data.DataColumn columnMSC_6_8OdpPN4;
            
            private global::System.Data.DataColumn columnMSC_6_8OdpPN5;
            
            private global::System.Data.DataColumn columnMSC_6_8OdpPN6;
            
            private global::System.Data.DataColumn columnMSC_9_11UST5B;
            
            private global::System.Data.DataColumn columnMSC_9_11OdpPN1;
            
            private global::System.Data.DataColumn columnMSC_9_11OdpPN2;
            
            private global::System.Data.DataColumn columnMSC_9_11OdpPN3;
            
            private global::System.Data.DataColumn columnMSC_9_11OdpPN4;
            
            private global::System.Data.DataColumn columnMSC_9_11OdpPN5;
            
            private global::System.Data.DataColumn columnMSC_9_11OdpPN6;
            
            private global::System.Data.DataColumn columnMSC_12_17UST5B;
            
            private global::System.Data.DataColumn columnMSC_12_17OdpPN1;
            
            private global::System.Data.DataColumn columnMSC_12_17OdpPN2;
            
            private global::System.Data.DataColumn columnMSC_12_17OdpPN3;
            
            private global::System.Data.DataColumn columnMSC_12_17OdpPN4;
            
            private global::System.Data.DataColumn columnMSC_12_17OdpPN5;
            
            private global::System.Data.DataColumn columnMSC_12_17OdpPN6;
            
            private global::System.Data.DataColumn columnMSC_18_23UST5B;
            
            private global::System.Data.DataColumn columnMSC_18_23OdpPN1;
            
            private global::System.Data.DataColumn columnMSC_18_23OdpPN2;
            
            private global::System.Data.DataColumn columnMSC_18_23OdpPN3;
            
            private global::System.Data.DataColumn columnMSC_18_23OdpPN4;
            
            private global::System.Data.DataColumn columnMSC_18_23OdpPN5;
            
            private global::System.Data.DataColumn columnMSC_18_23OdpPN6;
            
            private global::System.Data.DataColumn columnMSC_24_35UST5B;
            
            private global::System.Data.DataColumn columnMSC_24_35OdpPN1;
            
            private global::System.Data.DataColumn columnMSC_24_35OdpPN2;
            
            private global::System.Data.DataColumn columnMSC_24_35OdpPN3;
            
            private global::System.Data.DataColumn columnMSC_24_35OdpPN4;
            
            private global::System.Data.DataColumn columnMSC_24_35OdpPN5;
            
            private global::System.Data.DataColumn columnMSC_24_35OdpPN6;
            
            private global::System.Data.DataColumn columnRZ_3UST5B;
            
            private global::System.Data.DataColumn columnRZ_3OdpPN1;
            
            private global::System.Data.DataColumn columnRZ_3OdpPN2;
            
            private global::System.Data.DataColumn columnRZ_3OdpPN3;
            
            private global::System.Data.DataColumn columnRZ_3OdpPN4;
            
            private global::System.Data.DataColumn columnRZ_3OdpPN5;
            
            private global::System.Data.DataColumn columnRZ_3OdpPN6;
            
            private global::System.Data.DataColumn columnRZ_4UST5B;
            
            private global::System.Data.DataColumn columnRZ_4OdpPN1;
            
            private global::System.Data.DataColumn columnRZ_4OdpPN2;
            
            private global::System.Data.DataColumn columnRZ_4OdpPN3;
            
            private global::System.Data.DataColumn columnRZ_4OdpPN4;
            
            private global::System.Data.DataColumn columnRZ_4OdpPN5;
            
            private global::System.Data.DataColumn columnRZ_4OdpPN6;
            
            private global::System.Data.DataColumn columnRZ_5UST5B;
            
            private global::System.Data.DataColumn columnRZ_5OdpPN1;
            
            private global::System.Data.DataColumn columnRZ_5OdpPN2;
            
            private global::System.Data.DataColumn columnRZ_5OdpPN3;
            
            private global::System.Data.DataColumn columnRZ_5OdpPN4;
            
            private global::System.Data.DataColumn columnRZ_5OdpPN5;
            
            private global::System.Data.DataColumn columnRZ_5OdpPN6;
            
            private global::System.Data.DataColumn columnRZ_6UST5B;
            
            private global::System.Data.DataColumn columnRZ_6OdpPN1;
            
            private global::System.Data.DataColumn columnRZ_6OdpPN2;
            
            private global::System.Data.DataColumn columnRZ_6OdpPN3;
            
            private global::System.Data.DataColumn columnRZ_6OdpPN4;
            
            private global::System.Data.DataColumn columnRZ_6OdpPN5;
            
            private global::System.Data.DataColumn columnRZ_6OdpPN6;
            
            private global::System.Data.DataColumn columnRZ_7UST5B;
            
            private global::System.Data.DataColumn columnRZ_7OdpPN1;
            
            private global::System.Data.DataColumn columnRZ_7OdpPN2;
            
            private global::System.Data.DataColumn columnRZ_7OdpPN3;
            
            private global::System.Data.DataColumn columnRZ_7OdpPN4;
            
            private global::System.Data.DataColumn columnRZ_7OdpPN5;
            
            private global::System.Data.DataColumn columnRZ_7OdpPN6;
            
            private global::System.Data.DataColumn columnRZ_8_9UST5B;
            
            private global::System.Data.DataColumn columnRZ_8_9OdpPN1;
            
            private global::System.Data.DataColumn columnRZ_8_9OdpPN2;
            
            private global::System.Data.DataColumn columnRZ_8_9OdpPN3;
            
            private global::System.Data.DataColumn columnRZ_8_9OdpPN4;
            
            private global::System.Data.DataColumn columnRZ_8_9OdpPN5;
            
            private global::System.Data.DataColumn columnRZ_8_9OdpPN6;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public slownik_korp_ptRow Addslownik_korp_ptRow(string sfera, string UST3_CelOgolny, string UST5A_TekstDefPozWieku, string UST6A_TekstPDPozytywny, string UST6B_TekstPDNegatywny, string WM1_11CelSzcz1, string WM1_11CelSzcz2, string WM1_11CelSzcz3, string WM1_11CelSzcz4, string WM1_11CelSzcz5, string WM1_11CelSzcz6, string WM12_35CelSzcz1, string WM12_35CelSzcz2, string WM12_35CelSzcz3, string WM12_35CelSzcz4, string WM12_35CelSzcz5, string WM12_35CelSzcz6, string WR3_5CelSzcz1, string WR3_5CelSzcz2, string WR3_5CelSzcz3, string WR3_5CelSzcz4, string WR3_5CelSzcz5, string WR3_5CelSzcz6, string WR6_9CelSzcz1, string WR6_9CelSzcz2, string WR6_9CelSzcz3, string WR6_9CelSzcz4, string WR6_9CelSzcz5, string WR6_9CelSzcz6, string MSC_1_2UST5B, string MSC_1_2OdpPN1, string MSC_1_2OdpPN2, string MSC_1_2OdpPN3, string MSC_1_2OdpPN4, string MSC_1_2OdpPN5, string MSC_1_2OdpPN6, string MSC_3_5UST5B, string MSC_3_5OdpPN1, string MSC_3_5OdpPN2, string MSC_3_5OdpPN3, string MSC_3_5OdpPN4, string MSC_3_5OdpPN5, string MSC_3_5OdpPN6, string MSC_6_8UST5B, string MSC_6_8OdpPN1, string MSC_6_8OdpPN2, string MSC_6_8OdpPN3, string MSC_6_8OdpPN4, string MSC_6_8OdpPN5, string MSC_6_8OdpPN6, string MSC_9_11UST5B, string MSC_9_11OdpPN1, string MSC_9_11OdpPN2, string MSC_9_11OdpPN3, string MSC_9_11OdpPN4, string MSC_9_11OdpPN5, string MSC_9_11OdpPN6, string MSC_12_17UST5B, string MSC_12_17OdpPN1, string MSC_12_17OdpPN2, string MSC_12_17OdpPN3, string MSC_12_17OdpPN4, string MSC_12_17OdpPN5, string MSC_12_17OdpPN6, string MSC_18_23UST5B, string MSC_18_23OdpPN1, string MSC_18_23OdpPN2, string MSC_18_23OdpPN3, string MSC_18_23OdpPN4, string MSC_18_23OdpPN5, string MSC_18_23OdpPN6, string MSC_24_35UST5B, string MSC_24_35OdpPN1, string MSC_24_35OdpPN2, string MSC_24_35OdpPN3, string MSC_24_35OdpPN4, string MSC_24_35OdpPN5, string MSC_24_35OdpPN6, string RZ_3UST5B, string RZ_3OdpPN1, string RZ_3OdpPN2, string RZ_3OdpPN3, string RZ_3OdpPN4, string RZ_3OdpPN5, string RZ_3OdpPN6, string RZ_4UST5B, string RZ_4OdpPN1, string RZ_4OdpPN2, string RZ_4OdpPN3, string RZ_4OdpPN4, string RZ_4OdpPN5, string RZ_4OdpPN6, string RZ_5UST5B, string RZ_5OdpPN1, string RZ_5OdpPN2, string RZ_5OdpPN3, string RZ_5OdpPN4, string RZ_5OdpPN5, string RZ_5OdpPN6, string RZ_6UST5B, string RZ_6OdpPN1, string RZ_6OdpPN2, string RZ_6OdpPN3, string RZ_6OdpPN4, string RZ_6OdpPN5, string RZ_6OdpPN6, string RZ_7UST5B, string RZ_7OdpPN1, string RZ_7OdpPN2, string RZ_7OdpPN3, string RZ_7OdpPN4, string RZ_7OdpPN5, string RZ_7OdpPN6, string RZ_8_9UST5B, string RZ_8_9OdpPN1, string RZ_8_9OdpPN2, string RZ_8_9OdpPN3, string RZ_8_9OdpPN4, string RZ_8_9OdpPN5, string RZ_8_9OdpPN6) {
                slownik_korp_ptRow rowslownik_korp_ptRow = ((slownik_korp_ptRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {
                        sfera,
                        UST3_CelOgolny,
                        UST5A_TekstDefPozWieku,
                        UST6A_TekstPDPozytywny,
                        UST6B_TekstPDNegatywny,
                        WM1_11CelSzcz1,
                        WM1_11CelSzcz2,
                        WM1_11CelSzcz3,
                        WM1_11CelSzcz4,
                        WM1_11CelSzcz5,
                        WM1_11CelSzcz6,
                        WM12_35CelSzcz1,
                        WM12_35CelSzcz2,
                        WM12_35CelSzcz3,
                        WM12_35CelSzcz4,
                        WM12_35CelSzcz5,
                        WM12_35CelSzcz6,
                        WR3_5CelSzcz1,
                        WR3_5CelSzcz2,
                        WR3_5CelSzcz3,
                        WR3_5CelSzcz4,
                        WR3_5CelSzcz5,
                        WR3_5CelSzcz6,
                        WR6_9CelSzcz1,
                        WR6_9CelSzcz2,
                        WR6_9CelSzcz3,
                        WR6_9CelSzcz4,
                        WR6_9CelSzcz5,
                        WR6_9CelSzcz6,
                        MSC_1_2UST5B,
                        MSC_1_2OdpPN1,
                        MSC_1_2OdpPN2,
                        MSC_1_2OdpPN3,
                        MSC_1_2OdpPN4,
                        MSC_1_2OdpPN5,
                        MSC_1_2OdpPN6,
                        MSC_3_5UST5B,
                        MSC_3_5OdpPN1,
                        MSC_3_5OdpPN2,
                        MSC_3_5OdpPN3,
                        MSC_3_5OdpPN4,
                        MSC_3_5OdpPN5,
                        MSC_3_5OdpPN6,
                        MSC_6_8UST5B,
                        MSC_6_8OdpPN1,
                        MSC_6_8OdpPN2,
                        MSC_6_8OdpPN3,
                        MSC_6_8OdpPN4,
                        MSC_6_8OdpPN5,
                        MSC_6_8OdpPN6,
                        MSC_9_11UST5B,
                        MSC_9_11OdpPN1,
                        MSC_9_11OdpPN2,
                        MSC_9_11OdpPN3,
                        MSC_9_11OdpPN4,
                        MSC_9_11OdpPN5,
                        MSC_9_11OdpPN6,
                        MSC_12_17UST5B,
                        MSC_12_17OdpPN1,
                        MSC_12_17OdpPN2,
                        MSC_12_17OdpPN3,
                        MSC_12_17OdpPN4,
                        MSC_12_17OdpPN5,
                        MSC_12_17OdpPN6,
                        MSC_18_23UST5B,
                        MSC_18_23OdpPN1,
                        MSC_18_23OdpPN2,
                        MSC_18_23OdpPN3,
                        MSC_18_23OdpPN4,
                        MSC_18_23OdpPN5,
                        MSC_18_23OdpPN6,
                        MSC_24_35UST5B,
                        MSC_24_35OdpPN1,
                        MSC_24_35OdpPN2,
                        MSC_24_35OdpPN3,
                        MSC_24_35OdpPN4,
                        MSC_24_35OdpPN5,
                        MSC_24_35OdpPN6,
                        RZ_3UST5B,
                        RZ_3OdpPN1,
                        RZ_3OdpPN2,
                        RZ_3OdpPN3,
                        RZ_3OdpPN4,
                        RZ_3OdpPN5,
                        RZ_3OdpPN6,
                        RZ_4UST5B,
                        RZ_4OdpPN1,
                        RZ_4OdpPN2,
                        RZ_4OdpPN3,
                        RZ_4OdpPN4,
                        RZ_4OdpPN5,
                        RZ_4OdpPN6,
                        RZ_5UST5B,
                        RZ_5OdpPN1,
                        RZ_5OdpPN2,
                        RZ_5OdpPN3,
                        RZ_5OdpPN4,
                        RZ_5OdpPN5,
                        RZ_5OdpPN6,
                        RZ_6UST5B,
                        RZ_6OdpPN1,
                        RZ_6OdpPN2,
                        RZ_6OdpPN3,
                        RZ_6OdpPN4,
                        RZ_6OdpPN5,
                        RZ_6OdpPN6,
                        RZ_7UST5B,
                        RZ_7OdpPN1,
                        RZ_7OdpPN2,
                        RZ_7OdpPN3,
                        RZ_7OdpPN4,
                        RZ_7OdpPN5,
                        RZ_7OdpPN6,
                        RZ_8_9UST5B,
                        RZ_8_9OdpPN1,
                        RZ_8_9OdpPN2,
                        RZ_8_9OdpPN3,
                        RZ_8_9OdpPN4,
                        RZ_8_9OdpPN5,
                        RZ_8_9OdpPN6};
                rowslownik_korp_ptRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowslownik_korp_ptRow);
                return rowslownik_korp_ptRow;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public slownik_korp_ptRow FindBysfera(string sfera) {
                return ((slownik_korp_ptRow)(this.Rows.Find(new object[] {
                            sfera})));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                slownik_korp_ptDataTable cln = ((slownik_korp_ptDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new slownik_korp_ptDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnsfera = base.Columns["sfera"];
                this.columnUST3_CelOgolny = base.Columns["UST3_CelOgolny"];
                this.columnUST5A_TekstDefPozWieku = base.Columns["UST5A_TekstDefPozWieku"];
                this.columnUST6A_TekstPDPozytywny = base.Columns["UST6A_TekstPDPozytywny"];
                this.columnUST6B_TekstPDNegatywny = base.Columns["UST6B_TekstPDNegatywny"];
                this.columnWM1_11CelSzcz1 = base.Columns["WM1_11CelSzcz1"];
                this.columnWM1_11CelSzcz2 = base.Columns["WM1_11CelSzcz2"];
                this.columnWM1_11CelSzcz3 = base.Columns["WM1_11CelSzcz3"];
                this.columnWM1_11CelSzcz4 = base.Columns["WM1_11CelSzcz4"];
                this.columnWM1_11CelSzcz5 = base.Columns["WM1_11CelSzcz5"];
                this.columnWM1_11CelSzcz6 = base.Columns["WM1_11CelSzcz6"];
                this.columnWM12_35CelSzcz1 = base.Columns["WM12_35CelSzcz1"];
                this.columnWM12_35CelSzcz2 = base.Columns["WM12_35CelSzcz2"];
                this.columnWM12_35CelSzcz3 = base.Columns["WM12_35CelSzcz3"];
                this.columnWM12_35CelSzcz4 = base.Columns["WM12_35CelSzcz4"];
                this.columnWM12_35CelSzcz5 = base.Columns["WM12_35CelSzcz5"];
                this.columnWM12_35CelSzcz6 = base.Columns["WM12_35CelSzcz6"];
                this.columnWR3_5CelSzcz1 = base.Columns["WR3_5CelSzcz1"];
                this.columnWR3_5CelSzcz2 = base.Columns["WR3_5CelSzcz2"];
                this.columnWR3_5CelSzcz3 = base.Columns["WR3_5CelSzcz3"];
                this.columnWR3_5CelSzcz4 = base.Columns["WR3_5CelSzcz4"];
                this.columnWR3_5CelSzcz5 = base.Columns["WR3_5CelSzcz5"];
                this.columnWR3_5CelSzcz6 = base.Columns["WR3_5CelSzcz6"];
                this.columnWR6_9CelSzcz1 = base.Columns["WR6_9CelSzcz1"];
                this.columnWR6_9CelSzcz2 = base.Columns["WR6_9CelSzcz2"];
                this.columnWR6_9CelSzcz3 = base.Columns["WR6_9CelSzcz3"];
                this.columnWR6_9CelSzcz4 = base.Columns["WR6_9CelSzcz4"];
                this.columnWR6_9CelSzcz5 = base.Columns["WR6_9CelSzcz5"];
                this.columnWR6_9CelSzcz6 = base.Columns["WR6_9CelSzcz6"];
                this.columnMSC_1_2UST5B = base.Columns["MSC_1_2UST5B"];
                this.columnMSC_1_2OdpPN1 = base.Columns["MSC_1_2OdpPN1"];
                this.columnMSC_1_2OdpPN2 = base.Columns["MSC_1_2OdpPN2"];
                this.columnMSC_1_2OdpPN3 = base.Columns["MSC_1_2OdpPN3"];
                this.columnMSC_1_2OdpPN4 = base.Columns["MSC_1_2OdpPN4"];
                this.columnMSC_1_2OdpPN5 = base.Columns["MSC_1_2OdpPN5"];
                this.columnMSC_1_2OdpPN6 = base.Columns["MSC_1_2OdpPN6"];
                this.columnMSC_3_5UST5B = base.Columns["MSC_3_5UST5B"];
                this.columnMSC_3_5OdpPN1 = base.Columns["MSC_3_5OdpPN1"];
                this.columnMSC_3_5OdpPN2 = base.Columns["MSC_3_5OdpPN2"];
                this.columnMSC_3_5OdpPN3 = base.Columns["MSC_3_5OdpPN3"];
                this.columnMSC_3_5OdpPN4 = base.Columns["MSC_3_5OdpPN4"];
                this.columnMSC_3_5OdpPN5 = base.Columns["MSC_3_5OdpPN5"];
                this.columnMSC_3_5OdpPN6 = base.Columns["MSC_3_5OdpPN6"];
                this.columnMSC_6_8UST5B = base.Columns["MSC_6_8UST5B"];
                this.columnMSC_6_8OdpPN1 = base.Columns["MSC_6_8OdpPN1"];
                this.columnMSC_6_8OdpPN2 = base.Columns["MSC_6_8OdpPN2"];
                this.columnMSC_6_8OdpPN3 = base.Columns["MSC_6_8OdpPN3"];
                this.columnMSC_6_8OdpPN4 = base.Columns["MSC_6_8OdpPN4"];
                this.columnMSC_6_8OdpPN5 = base.Columns["MSC_6_8OdpPN5"];
                this.columnMSC_6_8OdpPN6 = base.Columns["MSC_6_8OdpPN6"];
                this.columnMSC_9_11UST5B = base.Columns["MSC_9_11UST5B"];
                this.columnMSC_9_11OdpPN1 = base.Columns["MSC_9_11OdpPN1"];
                this.columnMSC_9_11OdpPN2 = base.Columns["MSC_9_11OdpPN2"];
                this.columnMSC_9_11OdpPN3 = base.Columns["MSC_9_11OdpPN3"];
                this.columnMSC_9_11OdpPN4 = base.Columns["MSC_9_11OdpPN4"];
                this.columnMSC_9_11OdpPN5 = base.Columns["MSC_9_11OdpPN5"];
                this.columnMSC_9_11OdpPN6 = base.Columns["MSC_9_11OdpPN6"];
                this.columnMSC_12_17UST5B = base.Columns["MSC_12_17UST5B"];
                this.columnMSC_12_17OdpPN1 = base.Columns["MSC_12_17OdpPN1"];
                this.columnMSC_12_17OdpPN2 = base.Columns["MSC_12_17OdpPN2"];
                this.columnMSC_12_17OdpPN3 = base.Columns["MSC_12_17OdpPN3"];
                this.columnMSC_12_17OdpPN4 = base.Columns["MSC_12_17OdpPN4"];
                this.columnMSC_12_17OdpPN5 = base.Columns["MSC_12_17OdpPN5"];
                this.columnMSC_12_17OdpPN6 = base.Columns["MSC_12_17OdpPN6"];
                this.columnMSC_18_23UST5B = base.Columns["MSC_18_23UST5B"];
                this.columnMSC_18_23OdpPN1 = base.Columns["MSC_18_23OdpPN1"];
                this.columnMSC_18_23OdpPN2 = base.Columns["MSC_18_23OdpPN2"];
                this.columnMSC_18_23OdpPN3 = base.Columns["MSC_18_23OdpPN3"];
                this.columnMSC_18_23OdpPN4 = base.Columns["MSC_18_23OdpPN4"];
                this.columnMSC_18_23OdpPN5 = base.Columns["MSC_18_23OdpPN5"];
                this.columnMSC_18_23OdpPN6 = base.Columns["MSC_18_23OdpPN6"];
                this.columnMSC_24_35UST5B = base.Columns["MSC_24_35UST5B"];
                this.columnMSC_24_35OdpPN1 = base.Columns["MSC_24_35OdpPN1"];
                this.columnMSC_24_35OdpPN2 = base.Columns["MSC_24_35OdpPN2"];
                this.columnMSC_24_35OdpPN3 = base.Columns["MSC_24_35OdpPN3"];
                this.columnMSC_24_35OdpPN4 = base.Columns["MSC_24_35OdpPN4"];
                this.columnMSC_24_35OdpPN5 = base.Columns["MSC_24_35OdpPN5"];
                this.columnMSC_24_35OdpPN6 = base.Columns["MSC_24_35OdpPN6"];
                this.columnRZ_3UST5B = base.Columns["RZ_3UST5B"];
                this.columnRZ_3OdpPN1 = base.Columns["RZ_3OdpPN1"];
                this.columnRZ_3OdpPN2 = base.Columns["RZ_3OdpPN2"];
                this.columnRZ_3OdpPN3 = base.Columns["RZ_3OdpPN3"];
                this.columnRZ_3OdpPN4 = base.Columns["RZ_3OdpPN4"];
                this.columnRZ_3OdpPN5 = base.Columns["RZ_3OdpPN5"];
                this.columnRZ_3OdpPN6 = base.Columns["RZ_3OdpPN6"];
                this.columnRZ_4UST5B = base.Columns["RZ_4UST5B"];
                this.columnRZ_4OdpPN1 = base.Columns["RZ_4OdpPN1"];
                this.columnRZ_4OdpPN2 = base.Columns["RZ_4OdpPN2"];
                this.columnRZ_4OdpPN3 = base.Columns["RZ_4OdpPN3"];
                this.columnRZ_4OdpPN4 = base.Columns["RZ_4OdpPN4"];
                this.columnRZ_4OdpPN5 = base.Columns["RZ_4OdpPN5"];
                this.columnRZ_4OdpPN6 = base.Columns["RZ_4OdpPN6"];
                this.columnRZ_5UST5B = base.Columns["RZ_5UST5B"];
                this.columnRZ_5OdpPN1 = base.Columns["RZ_5OdpPN1"];
                this.columnRZ_5OdpPN2 = base.Columns["RZ_5OdpPN2"];
                this.columnRZ_5OdpPN3 = base.Columns["RZ_5OdpPN3"];
                this.columnRZ_5OdpPN4 = base.Columns["RZ_5OdpPN4"];
                this.columnRZ_5OdpPN5 = base.Columns["RZ_5OdpPN5"];
                this.columnRZ_5OdpPN6 = base.Columns["RZ_5OdpPN6"];
                this.columnRZ_6UST5B = base.Columns["RZ_6UST5B"];
                this.columnRZ_6OdpPN1 = base.Columns["RZ_6OdpPN1"];
                this.columnRZ_6OdpPN2 = base.Columns["RZ_6OdpPN2"];
                this.columnRZ_6OdpPN3 = base.Columns["RZ_6OdpPN3"];
                this.columnRZ_6OdpPN4 = base.Columns["RZ_6OdpPN4"];
                this.columnRZ_6OdpPN5 = base.Columns["RZ_6OdpPN5"];
                this.columnRZ_6OdpPN6 = base.Columns["RZ_6OdpPN6"];
                this.columnRZ_7UST5B = base.Columns["RZ_7UST5B"];
                this.columnRZ_7OdpPN1 = base.Columns["RZ_7OdpPN1"];
                this.columnRZ_7OdpPN2 = base.Columns["RZ_7OdpPN2"];
                this.columnRZ_7OdpPN3 = base.Columns["RZ_7OdpPN3"];
                this.columnRZ_7OdpPN4 = base.Columns["RZ_7OdpPN4"];
                this.columnRZ_7OdpPN5 = base.Columns["RZ_7OdpPN5"];
                this.columnRZ_7OdpPN6 = base.Columns["RZ_7OdpPN6"];
                this.columnRZ_8_9UST5B = base.Columns["RZ_8_9UST5B"];
                this.columnRZ_8_9OdpPN1 = base.Columns["RZ_8_9OdpPN1"];
                this.columnRZ_8_9OdpPN2 = base.Columns["RZ_8_9OdpPN2"];
                this.columnRZ_8_9OdpPN3 = base.Columns["RZ_8_9OdpPN3"];
                this.columnRZ_8_9OdpPN4 = base.Columns["RZ_8_9OdpPN4"];
                this.columnRZ_8_9OdpPN5 = base.Columns["RZ_8_9OdpPN5"];
                this.columnRZ_8_9OdpPN6 = base.Columns["RZ_8_9OdpPN6"];
            }
        }
    }
}

#pragma warning restore 1591
