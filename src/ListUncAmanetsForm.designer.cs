namespace EltaZo.SubForm.ZENDANIA.StockInventory
{
    partial class ListUncAmanetsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private EltaZo.ZENDANIA.CustomControls.ZENDANIACustomDataGridView gridContents;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            groupBox2 = new System.Windows.Forms.GroupBox();
            gridContents = new EltaZo.ZENDANIA.CustomControls.ZENDANIACustomDataGridView();
            btnOK = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)gridContents).BeginInit();
            SuspendLayout();
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(gridContents);
            groupBox2.Location = new System.Drawing.Point(4, 2);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(435, 230);
            groupBox2.TabIndex = 4;
            groupBox2.TabStop = false;
            groupBox2.Text = "Vnos vsebine";
            // 
            // gridContents
            // 
            gridContents.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(225, 225, 225);
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(104, 189, 227);
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.White;
            gridContents.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            gridContents.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            gridContents.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(224, 242, 250);
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Tahoma", 8.25F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(104, 189, 227);
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            gridContents.DefaultCellStyle = dataGridViewCellStyle3;
            gridContents.EnableHeadersVisualStyles = false;
            gridContents.HeaderZoomLevel = 23F;
            gridContents.Location = new System.Drawing.Point(6, 19);
            gridContents.Name = "gridContents";
            gridContents.RowHeadersVisible = false;
            gridContents.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            gridContents.Size = new System.Drawing.Size(422, 205);
            gridContents.TabIndex = 0;
            gridContents.ZoomLevel = 0F;
            gridContents.RowValidating += OnGridContents_RowValidating;
            // 
            // btnOK
            // 
            btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(225, 238);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(218, 54);
            btnOK.TabIndex = 5;
            btnOK.Text = "POTRDI";
            btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(0, 238);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(226, 54);
            btnCancel.TabIndex = 6;
            btnCancel.Text = "PREKLIČI";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // ListUncAmanetsForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(444, 292);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            Controls.Add(groupBox2);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ListUncAmanetsForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Popis nepreštetih amanetov";
            groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)gridContents).EndInit();
            ResumeLayout(false);

        }

        #endregion
    }
}
