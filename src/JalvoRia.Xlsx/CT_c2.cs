using System.Xml;

namespace JalvoRia.Xlsx
{

    /// <summary>
    /// Cell in calcChain (Formula Cell)
    /// </summary>
    /// <remarks>
    /// Tag name：c, Parent：calcChain
    /// </remarks>
    internal class CT_c2 : XlsxBase
    {
        internal XlsxBaseAttr a;//false		xsd:boolean	A flag indicating whether the cells array formula (if any) is also dirty and pending a calculation.
        internal XlsxBaseAttr i;//false		ST_SheetId	Sheet (index) 1-based (used to group calculation chain entries)
        internal XlsxBaseAttr l;//false		xsd:boolean	Formula Level
        internal XlsxBaseAttr r;//true		ST_CellRef	Cell Reference (Excel typical)
        internal XlsxBaseAttr s;//false		xsd:boolean	A flag indicating whether the cells formula is new in the calculation chain. For time-to-calculate optimizations.
        internal XlsxBaseAttr t;//false		xsd:boolean	A flag indicating whether the cells array formula (if any) is also new in the calculation chain. For time-to-calculate optimizations.
        internal bool deleted;

        public CT_c2() { }
        public CT_c2(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
        }

        internal override bool GetElementData(XmlReader reader)
        {
            SetOriginalNodeName(reader);

            //属性リストの解析
            int cntAttr, iAttr;
            if (reader.HasAttributes)
            {
                cntAttr = reader.AttributeCount;
                for (iAttr = 0; iAttr < cntAttr; iAttr++)
                {
                    reader.MoveToAttribute(iAttr);
                    switch (reader.Name)
                    {
                        case "r":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref r, reader);
                            break;
                        case "s":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref s, reader);
                            break;
                        case "a":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref a, reader);
                            break;
                        case "i":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref i, reader);
                            break;
                        case "l":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref l, reader);
                            break;
                        case "t":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref t, reader);
                            break;
                        default:
                            LearnAttribute(reader.Name, reader.Value, null, false, -1);
                            break;
                    }

                }
                reader.MoveToElement();
            }
            {
                // colx receives a third output of A1toXY that this class does not keep.
                int colx = 0;
                if (XlsxBaseAttr.IsValid(r))
                {
                    // rx and ry are only filled when r is present. Otherwise they stay 0.
                    XlsxShared.A1toXY(r.value, ref rx, ref ry, ref colx);
                }
                if (XlsxBaseAttr.IsValid(i))
                {
                    // TryParse sets internali to 0 when i is not a number. When i is absent,
                    // internali stays at its default of 0.
                    int.TryParse(i.value, out internali);
                }
            }

            return true;
        }


        /// <summary>
        /// Not set during parsing. It stays null until assigned from outside this class.
        /// </summary>
        internal CT_c formulaCell;
        internal int ry;
        internal int rx;
        internal int internali;
        /// <summary>
        /// Starts at -1 and keeps that value unless something outside this class assigns it.
        /// </summary>
        internal int orgTblNo = -1;//before Sorte

    }


}
