using System;
using System.Drawing;
using System.Windows.Forms;
using LanneZo.Controls;

namespace LanneZo
{
    /// <summary>
    /// This is the text control class used to paint clabel, cAggregate, cData, and cAlgorithm on the canvas.
    /// </summary>
    [Serializable]
    abstract class CTextControl : CSizeableControl
    {
        /// <summary>
        /// Override the string being displayed on the text control.
        /// </summary>
        abstract protected string sDisplayText { get; }

        /// <summary>
        /// Return the text control base
        /// </summary>
        private CFormatedText formatedText
        {
            // The 'as' cast gives null when the control base is not a CFormatedText, and OnPaint
            // uses the result without a check, so every subclass must be built with one.
            get { return m_controlBase as CFormatedText; }
        }



        /// <summary>
        /// Text control constructor used to draw a text control on the canvas.
        /// </summary>
        /// <param name="p">CSectionControl being passed in to determine which section this text control resides in.</param>
        /// <param name="c">CControlBase being passed in that contains text information such as font and size.</param>
        public CTextControl(CSectionControl p, CControlBase c)
            : base(p, c)
        {



        }

        /// <summary>
        /// Paint the CFormatedText on the canvas .
        /// </summary>
        public override void OnPaint(PaintEventArgs pe)
        {
            // The base paints first so that the text is drawn on top of whatever it puts on the
            // canvas.
            base.OnPaint(pe);

            Font FontText = formatedText.font;


            Brush brushTF = new SolidBrush(formatedText.foreColour);
            Rectangle rect = ScreenRectangle;

            // This shrinks the rectangle by one pixel on each side, so a 100x20 box at (10,10)
            // becomes 98x18 at (11,11). The text then stays off the outermost pixel.
            rect.Inflate(-1, -1);

            // This object is disposed by the using block below, so GetStringFormat must return an
            // instance that nothing else keeps.
            StringFormat SF = formatedText.GetStringFormat();

            using (brushTF)
            {
                using (SF)
                {
                    // Wrapping, alignment and clipping inside the rectangle all come from the
                    // StringFormat.
                    pe.Graphics.DrawString(sDisplayText, FontText, brushTF, rect, SF);
                }
            }
        }
    }

    /// <summary>
    /// This is the label control used to paint cLabel on the canvas.
    /// </summary>
    [Serializable]
    class CLabelControl : CTextControl
    {
        /// <summary>
        /// This is the cLabel being casted from an object.
        /// </summary>
        public CLabel label
        {
            get { return m_controlBase as CLabel; }
        }

        /// <summary>
        /// The constructor of the label control which sets the section and controlbase.
        /// </summary>
        public CLabelControl(CSectionControl p, CLabel l)
            : base(p, l)
        {

        }

        /// <summary>
        /// Overriden property to properly display label.sText.
        /// </summary>
        protected override string sDisplayText
        {
            get
            {
                return label.sText;
            }
        }

        /// <summary>
        /// The overriden method of showing properties associated with a label control.
        /// </summary>
        public override void ShowProperties()
        {
            CDlgLabel dlgLabel = new CDlgLabel(label.section.report, label);
            // ShowDialog is modal and returns only after the dialog closes. Its DialogResult is
            // not used.
            dlgLabel.ShowDialog();
        }

        /// <summary>
        /// Overriden method of creating tool tips for label by utilizing the Text property from label and passing it up to the tooltip class.
        /// </summary>
        public override string sToolTip
        {
            get
            {
                // The prefix names the item kind. sAlgorithm is appended with no separator, so any
                // spacing must come from its own value.
                return "Label: " + label.sText + sAlgorithm;
            }
        }
    }

    /// <summary>
    /// This is the data control used to paint cData on the canvas.
    /// </summary>
    [Serializable]
    class CDataControl : CTextControl
    {
        /// <summary>
        /// This is the cData being casted from an object.
        /// </summary>
        public CData data
        {
            get
            {
                return m_controlBase as CData;
            }
        }

        /// <summary>
        /// The constructor of the cData which sets the section and controlbase.
        /// </summary>
        public CDataControl(CSectionControl p, CData d)
            : base(p, d)
        {

        }

        /// <summary>
        /// Overriden property to properly display data.sTable and data.sField using the format "TableName.FieldName"
        /// </summary>
        protected override string sDisplayText
        {
            get
            {
                // For example, table "Orders" and field "Total" display as "Orders.Total".
                return data.sTable + "." + data.sField;
            }
        }

        /// <summary>
        /// The overriden method of showing properties associated with a data control.
        /// </summary>
        public override void ShowProperties()
        {
            CDlgData dlgData = new CDlgData(data.section.report, data);
            // ShowDialog is modal and returns only after the dialog closes. Its DialogResult is
            // not used.
            dlgData.ShowDialog();
        }

        /// <summary>
        /// Overriden method of creating tool tips for data by utilizing the displayed text of data and passing it up to the tooltip class.
        /// </summary>
        public override string sToolTip
        {
            get
            {
                // This reuses sDisplayText, so the tooltip shows the same "Table.Field" text that
                // is painted.
                return "Data: " + sDisplayText + sAlgorithm;
            }
        }
    }

    /// <summary>
    /// This is the aggregate control used to paint cAggregate on the canvas.
    /// </summary>
    [Serializable]
    class CAggregateControl : CTextControl
    {
        /// <summary>
        /// This is the cAggregate being casted from an object.
        /// </summary>
        public CAggregate aggregate
        {
            get { return m_controlBase as CAggregate; }
        }

        /// <summary>
        /// The constructor of the cAggregate which sets the section and controlbase.
        /// </summary>
        public CAggregateControl(CSectionControl p, CAggregate a)
            : base(p, a)
        {
        }

        /// <summary>
        /// Overriden property to properly display aggregate.sDisplayText.
        /// </summary>
        protected override string sDisplayText
        {
            get
            {
                return aggregate.sDisplayText;
            }
        }

        /// <summary>
        /// The overriden method of showing properties associated with a aggregate control.
        /// </summary>
        public override void ShowProperties()
        {
            CDlgAggregate dlgAggregate = new CDlgAggregate(aggregate.section.report, aggregate);
            // ShowDialog is modal and returns only after the dialog closes. Its DialogResult is
            // not used.
            dlgAggregate.ShowDialog();
        }
        /// <summary>
        /// Overriden method of creating tool tips for aggregates by utilizing the displayed text of aggregate and passing it up to the tooltip class.
        /// </summary>
        public override string sToolTip
        {
            get
            {
                // The tooltip repeats the painted text after the kind prefix.
                return "Aggregate: " + sDisplayText + sAlgorithm;
            }
        }

    }

    /// <summary>
    /// This is the algorithm control used to paint cAlgorithm on the canvas.
    /// </summary>
    [Serializable]
    class CAlgorithmControl : CTextControl
    {
        /// <summary>
        /// This is the cAlgorithm being casted from an object.
        /// </summary>
        public CAlgorithm algorithm
        {
            get { return m_controlBase as CAlgorithm; }
        }

        /// <summary>
        /// The constructor of the cAlgorithm which sets the section and controlbase.
        /// </summary>
        public CAlgorithmControl(CSectionControl p, CAlgorithm a)
            : base(p, a)
        {
        }

        /// <summary>
        /// Overriden property to properly display algorithm.sDisplayText.
        /// </summary>
        protected override string sDisplayText
        {
            get
            {
                return algorithm.sDisplayText;
            }
        }

        /// <summary>
        /// The overriden method of showing properties associated with a algorithm control.
        /// </summary>
        public override void ShowProperties()
        {
            CDlgAlgorithm dlgAlgorithm = new CDlgAlgorithm(algorithm.section.report, algorithm);
            // ShowDialog is modal and returns only after the dialog closes. Its DialogResult is
            // not used.
            dlgAlgorithm.ShowDialog();
        }
        /// <summary>
        /// Overriden method of creating tool tips for algorithms by utilizing the displayed text of algorithm and passing it up to the tooltip class.
        /// </summary>
        public override string sToolTip
        {
            get
            {
                // The tooltip repeats the painted text after the kind prefix.
                return "Algorithm: " + sDisplayText + sAlgorithm;
            }
        }

    }
}
