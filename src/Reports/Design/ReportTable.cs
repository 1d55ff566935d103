/*
 * Parses a nested, HTML-like table layout made of TABLE, TR and TD elements into ReportTable, Row
 * and Cell objects. Each LoadXml expects the reader to be on its own start element and reads
 * forward to its matching end tag. It returns false if the element name is wrong or a child fails.
 * Names are compared through ToUpper, so case does not matter. A TD whose type is "table" holds a
 * nested ReportTable, so parsing recurses. Row.FromString parses a single TR string and turns any
 * failure into a one-cell error row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace Reports.Design
{
	public class ReportTable
	{
		public bool LoadXml(XmlTextReader r)
		{
			if (r.Name.ToUpper() == "TABLE")
			{
				// Nodes other than TR elements are skipped. When a row fails, parsing stops and
				// returns false, and the rows already added stay in Rows.
				while (r.Read())
				{
					if (r.Name.ToUpper() == "TABLE" && r.NodeType == XmlNodeType.EndElement)
					{
						break;
					}

					String sN = r.Name.ToUpper();
					if (sN == "TR" && r.NodeType == XmlNodeType.Element)
					{
						Row r_ = new Row();
						if (!r_.LoadXml(r))
						{
							return false;
						}

						rows_.Add(r_);
					}
				}
                return true;
			}
			return false;
		}
		public List<Row> Rows { get { return rows_; } }
		private List<Row> rows_ = new List<Row>();

		public class Row
		{
			/// <summary>
			/// The XML declaration is added at the front and the text is read as an element
			/// fragment. XmlResolver is null, so external resources are not resolved. The reader
			/// then skips forward to the first TR node.
			/// </summary>
			public static Row FromString(String xml)
			{
				Row r = new Row();

				try
				{
					XmlTextReader reader = new XmlTextReader("<?xml version='1.0' ?>" + xml, XmlNodeType.Element, null);
					reader.XmlResolver = null;
                    while (reader.Read() && reader.Name.ToUpper() != "TR") { }
					if (!r.LoadXml(reader))
					{
						// Any cells parsed before the failure are dropped, so the row shows only
						// the error cell.
						r.cells_.Clear();
						Cell x = new Cell();
						x.Text = "Error: cann't parse xml";
						r.cells_.Add(x);
					}
				}
				catch (Exception x)
				{
					r.cells_.Clear();
					Cell c = new Cell();
					c.Text = "Error:" + x.Message;
					r.cells_.Add(c);
				}

				return r;
			}
			/// <summary>
			/// Adds up ColSpan, not the number of cells; cells with colspans 1, 2 and 1 give 4.
			/// </summary>
			public int ColumnCount
			{
				get
				{
					int count = 0;
                    foreach (Cell c in cells_) count += c.ColSpan;
                    return count;
				}
			}
			/// <summary>
			/// Works like ReportTable.LoadXml, one level down: it collects TD elements until the
			/// closing TR.
			/// </summary>
			public bool LoadXml(XmlTextReader r)
			{
				if (r.Name.ToUpper() == "TR") 
				{
					while (r.Read())
					{
						if (r.Name.ToUpper() == "TR" && r.NodeType == XmlNodeType.EndElement)
						{
							break;
						}

						String sN = r.Name.ToUpper();
						if (sN == "TD" && r.NodeType == XmlNodeType.Element)
						{
							Cell c = new Cell();
							if (!c.LoadXml(r))
							{
								return false;
							}

							cells_.Add(c);
						}
					}
                    return true;
				}
				return false;
			}
			public List<Cell> Cells { get { return cells_; } }
			private List<Cell> cells_ = new List<Cell>();
		}

		public class Cell
		{
			public int ColSpan { get { return colspan_; } set { colspan_ = value; } }
			public int RowSpan { get { return rowspan_; } }
			public String Type { get { return type_; } set { type_ = value; } }
			public String Member { get { return member_; } set { member_ = value; } }
			public String Text { get { return text_; } set { text_ = value; } }
			public int Length { get { return length_; } }
			public int Width { get { return width_; } }
			public int Height { get { return height_; } }
            public String Name { get { return name_; } }
			public String Autosize { get { return autosize_; } }
			public String Align { get { return align_; } }
			public String Style { get { return style_; } set { style_ = value; } }
			public String Source { get { return source_; } }
			public String Display { get { return display_; } }
			public String Key { get { return key_; } }
			public String Items { get { return items_; } }
			public String Mask { get { return mask_; } }
			public ReportTable Table { get { return table_; } set { table_ = value; } }

			/// <summary>
			/// Attributes that are missing keep their field defaults, such as colspan 1 and type
			/// "label". A numeric attribute that isn't a valid integer makes Convert.ToInt32 throw,
			/// and the exception goes to the caller; FromString catches it. The reader is then
			/// moved past the cell's content, so the row's loop can resume after it.
			/// </summary>
			public bool LoadXml(XmlTextReader r)
			{
				if (r.Name.ToUpper() == "TD")
				{
					String v = r.GetAttribute("colspan");
					if (v != null)
					{
						colspan_ = Convert.ToInt32(v);
					}
					v = r.GetAttribute("rowspan");
					if (v != null)
					{
						rowspan_ = Convert.ToInt32(v);
					}
					v = r.GetAttribute("type");
					if (v != null) type_ = v;
					v = r.GetAttribute("member");
					if (v != null) member_ = v;
					v = r.GetAttribute("source");
					if (v != null) source_ = v;
					v = r.GetAttribute("style");
					if (v != null) style_ = v;
                    v = r.GetAttribute("key");
                    if (v != null) key_ = v;
                    v = r.GetAttribute("display");
					if (v != null) display_ = v;
                    v = r.GetAttribute("name");
					if (v != null) name_ = v;
                    v = r.GetAttribute("autosize");
					if (v != null) autosize_ = v;
                    v = r.GetAttribute("align");
					if (v != null) align_ = v;
                    v = r.GetAttribute("items");
					if (v != null) items_ = v;
					v = r.GetAttribute("length");
					if (v != null) length_ = Convert.ToInt32(v);
					v = r.GetAttribute("width");
					if (v != null) width_ = Convert.ToInt32(v);
					v = r.GetAttribute("height");
					if (v != null) height_ = Convert.ToInt32(v);
					v = r.GetAttribute("mask");
					if (v != null) mask_ = v;

					// For a nested table the reader moves forward to the TABLE element and loads
					// it. If the closing TD comes first, table_ stays null.
					if (type_.ToUpper() == "TABLE" && !r.IsEmptyElement)
					{
						while (r.Read())
						{
							if (r.Name.ToUpper() == "TABLE")
							{
								table_ = new ReportTable();
								if (!table_.LoadXml(r))
								{
									return false;
								}
								break;
							}
							else if (r.Name.ToUpper() == "TD" && r.NodeType == XmlNodeType.EndElement)
							{
								break;
							}
						}
					}
					else if (type_.ToUpper() == "LABEL")
					{
						// Labels, checkboxes and radios take their text from the element's text
						// content.
						text_ = r.ReadString();
					}
					else if (type_.ToUpper() == "CHECKBOX" || type_.ToUpper() == "RADIO")
					{
						text_ = r.ReadString();
                    }
                    else if (!r.IsEmptyElement)
                    {
                        // Other non-empty types skip to the closing TD, so nothing inside the cell
                        // is read as part of the row.
                        while (r.Read())
                        {
                            if (r.Name.ToUpper() == "TD" && r.NodeType == XmlNodeType.EndElement)
                            {
                                break;
                            }
                        }
                    }
                    return true;
				}
				return false;
			}

			/// <summary>
			/// Defaults used when an attribute is missing.
			/// </summary>
			private int colspan_ = 1;
			private int rowspan_ = 1;
			private String type_ = "label";
			private String member_ = "";
			private String text_ = "";
			private String key_ = "";
			private String source_ = "";
			private String display_ = "";
			private String style_ = "";
			private String items_ = "";
			private String mask_ = "";
            private String name_ = "";
            private String autosize_ = "";
            private String align_ = "";
			private int length_ = 0;
			private int width_ = 0;
			private int height_ = 0;
			private ReportTable table_ = null;
		}
	}
}
