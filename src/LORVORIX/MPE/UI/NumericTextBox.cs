/*
 * A right-aligned text box that holds a numeric value next to its text. Each key edit is checked
 * by building the text it would produce and passing it to the NumericFormat. Valid edits update
 * the stored value; invalid ones are marked handled and so suppressed. Text is rewritten from the
 * value when focus leaves or when the value or format is set. Text, TextAlign and Multiline are
 * read-only through this class.
 */
using System;
using System.Windows.Forms;

namespace LORVORIX.MPE.UI
{
	public class NumericTextBox :TextBox
	{
		private double numericValue;
		private NumericFormat format;

		public NumericTextBox()
		{
			base.TextAlign = HorizontalAlignment.Right;
			base.Multiline = true;
			// Input is capped at 14 characters.
			base.MaxLength = 14;
			this.format = new AmountFormat();
			this.numericValue = 0;
			base.Text = this.format.Format(this.numericValue);
		}

		public NumericFormat Format
		{
			get 
			{
				return format;
			}
			set 
			{
				format = value;
                base.Text = this.format.Format(this.numericValue);
			}
		}

        public new HorizontalAlignment TextAlign 
        {
            get 
            {
                return base.TextAlign;
            }
        }

        public new bool Multiline 
        {
            get
            {
                return base.Multiline;
            }
        }
        
        public new String Text
        {
            get 
            {
                return base.Text;
            }
        }

		public int IntegerValue
		{
			get 
			{
				// The cast drops any fraction: 7.8 reads as 7.
				return (int) this.numericValue; 
			}
			set 
			{
				this.numericValue = value;
				base.Text = this.format.Format(this.numericValue);
			}
		}
		
		public double DoubleValue
		{
			get 
			{ 
				return numericValue; 
			}
			set 
			{
				this.numericValue = value;
				base.Text = this.format.Format(this.numericValue);
			}
		}

		protected override void OnLostFocus(EventArgs e)
		{
			// Normalizes whatever was typed, so a lone "-", which the formats hold as 0, is
			// redrawn as the formatted 0.
			base.Text = this.format.Format(this.numericValue);
			base.OnLostFocus(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{			
			// Delete is checked on the text it would leave behind; with the caret at the end
			// nothing is removed.
			if (e.KeyCode == Keys.Delete)
			{
                double value;

                string text;
				
				if (this.SelectionLength > 0)
				{
					text = base.Text.Substring(0, base.SelectionStart) + base.Text.Substring(base.SelectionStart + base.SelectionLength);
				}
				else if (base.SelectionStart == base.Text.Length)
				{
					text = base.Text;
				}
				else
				{
					// Removes the single character just after the caret.
					text = base.Text.Substring(0, base.SelectionStart) + base.Text.Substring(base.SelectionStart + base.SelectionLength + 1);
				}

				if (this.format.IsValid(text, out value))
				{				
					this.numericValue = value;
				}
				else
				{
					e.Handled = true;
				}
			}

			base.OnKeyDown(e);
		}
		
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Enter is swallowed, so the multiline box never takes a line break.
			if (e.KeyChar == '\r')
			{
				e.Handled = true;
			}
			else
			{
				double value;
				string text;
				
				if (char.IsControl(e.KeyChar))
				{
					// Ctrl+V (code 22) is blocked so pasted text cannot skip validation.
					if (e.KeyChar == (char) 22)		// ctrl+v
					{
						e.Handled = true;
					}
					else if (e.KeyChar == (char) Keys.Back)
					{
						if (this.SelectionLength > 0)
						{
							text = base.Text.Substring(0, base.SelectionStart) + base.Text.Substring(base.SelectionStart + base.SelectionLength);
						}
						else if (base.SelectionStart > 0)
						{
							// Backspace removes the character before the caret.
							text = base.Text.Substring(0, base.SelectionStart - 1) + base.Text.Substring(base.SelectionStart + base.SelectionLength);
						}
						else
						{
							text = base.Text;
						}
						
						if (this.format.IsValid(text, out value))
						{	
                            this.numericValue = value;
						}
						else
						{
							e.Handled = true;
						}
					}
				}
				else if (this.format.IsValid(base.Text.Substring(0, base.SelectionStart) + e.KeyChar + base.Text.Substring(base.SelectionStart + base.SelectionLength), out value))
				{
					this.numericValue = value;
				}
				else
				{
					e.Handled = true;
				}
			}

			base.OnKeyPress(e);
		}
	}
}
