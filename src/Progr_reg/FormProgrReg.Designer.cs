namespace Progr_reg
{
    partial class FormProgrReg
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormProgrReg));
            this.textBoxEncName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonChangeEnc = new System.Windows.Forms.Button();
            this.buttonWriteEnc = new System.Windows.Forms.Button();
            this.buttonWriteEvc = new System.Windows.Forms.Button();
            this.buttonChangeEvc = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxEvcName = new System.Windows.Forms.TextBox();
            this.comboBoxComPort = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBoxPsndName = new System.Windows.Forms.TextBox();
            this.buttonWritePsnd = new System.Windows.Forms.Button();
            this.buttonChangePsnd = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.comboBoxBoudRate = new System.Windows.Forms.ComboBox();
            this.textBoxDeviceName = new System.Windows.Forms.TextBox();
            this.buttonFindDevice = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.buttonSend = new System.Windows.Forms.Button();
            this.textBoxIn = new System.Windows.Forms.TextBox();
            this.richTextBoxOut = new System.Windows.Forms.RichTextBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxEncName
            // 
            this.textBoxEncName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxEncName.Location = new System.Drawing.Point(152, 27);
            this.textBoxEncName.Name = "textBoxEncName";
            this.textBoxEncName.Size = new System.Drawing.Size(282, 20);
            this.textBoxEncName.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(119, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Файл прошивки (.enc)";
            // 
            // buttonChangeEnc
            // 
            this.buttonChangeEnc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonChangeEnc.Location = new System.Drawing.Point(440, 24);
            this.buttonChangeEnc.Name = "buttonChangeEnc";
            this.buttonChangeEnc.Size = new System.Drawing.Size(69, 25);
            this.buttonChangeEnc.TabIndex = 2;
            this.buttonChangeEnc.Text = "Выбрать";
            this.buttonChangeEnc.UseVisualStyleBackColor = true;
            this.buttonChangeEnc.Click += new System.EventHandler(this.buttonChangeEnc_Click);
            // 
            // buttonWriteEnc
            // 
            this.buttonWriteEnc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonWriteEnc.Location = new System.Drawing.Point(514, 24);
            this.buttonWriteEnc.Name = "buttonWriteEnc";
            this.buttonWriteEnc.Size = new System.Drawing.Size(69, 25);
            this.buttonWriteEnc.TabIndex = 3;
            this.buttonWriteEnc.Text = "Записать";
            this.buttonWriteEnc.UseVisualStyleBackColor = true;
            this.buttonWriteEnc.Click += new System.EventHandler(this.buttonWriteEnc_Click);
            // 
            // buttonWriteEvc
            // 
            this.buttonWriteEvc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonWriteEvc.Location = new System.Drawing.Point(515, 50);
            this.buttonWriteEvc.Name = "buttonWriteEvc";
            this.buttonWriteEvc.Size = new System.Drawing.Size(69, 25);
            this.buttonWriteEvc.TabIndex = 7;
            this.buttonWriteEvc.Text = "Записать";
            this.buttonWriteEvc.UseVisualStyleBackColor = true;
            this.buttonWriteEvc.Click += new System.EventHandler(this.buttonWriteEvc_Click);
            // 
            // buttonChangeEvc
            // 
            this.buttonChangeEvc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonChangeEvc.Location = new System.Drawing.Point(440, 50);
            this.buttonChangeEvc.Name = "buttonChangeEvc";
            this.buttonChangeEvc.Size = new System.Drawing.Size(69, 25);
            this.buttonChangeEvc.TabIndex = 6;
            this.buttonChangeEvc.Text = "Выбрать";
            this.buttonChangeEvc.UseVisualStyleBackColor = true;
            this.buttonChangeEvc.Click += new System.EventHandler(this.buttonChangeEvc_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(14, 56);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(113, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Файл профиля (.evc)";
            // 
            // textBoxEvcName
            // 
            this.textBoxEvcName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxEvcName.Location = new System.Drawing.Point(152, 53);
            this.textBoxEvcName.Name = "textBoxEvcName";
            this.textBoxEvcName.Size = new System.Drawing.Size(282, 20);
            this.textBoxEvcName.TabIndex = 4;
            // 
            // comboBoxComPort
            // 
            this.comboBoxComPort.FormattingEnabled = true;
            this.comboBoxComPort.Location = new System.Drawing.Point(6, 19);
            this.comboBoxComPort.Name = "comboBoxComPort";
            this.comboBoxComPort.Size = new System.Drawing.Size(117, 21);
            this.comboBoxComPort.Sorted = true;
            this.comboBoxComPort.TabIndex = 8;
            this.comboBoxComPort.SelectionChangeCommitted += new System.EventHandler(this.comboBoxComPort_SelectionChangeCommitted);
            this.comboBoxComPort.SelectedIndexChanged += new System.EventHandler(this.comboBoxComPort_SelectedIndexChanged);
            this.comboBoxComPort.DropDown += new System.EventHandler(this.comboBoxComPort_DropDown);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.textBoxPsndName);
            this.groupBox1.Controls.Add(this.buttonWritePsnd);
            this.groupBox1.Controls.Add(this.buttonChangePsnd);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.textBoxEvcName);
            this.groupBox1.Controls.Add(this.textBoxEncName);
            this.groupBox1.Controls.Add(this.buttonWriteEvc);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.buttonChangeEvc);
            this.groupBox1.Controls.Add(this.buttonChangeEnc);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.buttonWriteEnc);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(592, 119);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Программирование";
            // 
            // textBoxPsndName
            // 
            this.textBoxPsndName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPsndName.Location = new System.Drawing.Point(152, 79);
            this.textBoxPsndName.Name = "textBoxPsndName";
            this.textBoxPsndName.Size = new System.Drawing.Size(282, 20);
            this.textBoxPsndName.TabIndex = 8;
            // 
            // buttonWritePsnd
            // 
            this.buttonWritePsnd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonWritePsnd.Location = new System.Drawing.Point(515, 76);
            this.buttonWritePsnd.Name = "buttonWritePsnd";
            this.buttonWritePsnd.Size = new System.Drawing.Size(69, 25);
            this.buttonWritePsnd.TabIndex = 11;
            this.buttonWritePsnd.Text = "Записать";
            this.buttonWritePsnd.UseVisualStyleBackColor = true;
            this.buttonWritePsnd.Click += new System.EventHandler(this.buttonWritePsnd_Click);
            // 
            // buttonChangePsnd
            // 
            this.buttonChangePsnd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonChangePsnd.Location = new System.Drawing.Point(440, 76);
            this.buttonChangePsnd.Name = "buttonChangePsnd";
            this.buttonChangePsnd.Size = new System.Drawing.Size(69, 25);
            this.buttonChangePsnd.TabIndex = 10;
            this.buttonChangePsnd.Text = "Выбрать";
            this.buttonChangePsnd.UseVisualStyleBackColor = true;
            this.buttonChangePsnd.Click += new System.EventHandler(this.buttonChangePsnd_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(14, 82);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(133, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Файл контейнера (.psnd)";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.comboBoxBoudRate);
            this.groupBox2.Controls.Add(this.textBoxDeviceName);
            this.groupBox2.Controls.Add(this.buttonFindDevice);
            this.groupBox2.Controls.Add(this.comboBoxComPort);
            this.groupBox2.Location = new System.Drawing.Point(12, 137);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(192, 107);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Подключение";
            // 
            // comboBoxBoudRate
            // 
            this.comboBoxBoudRate.FormattingEnabled = true;
            this.comboBoxBoudRate.Items.AddRange(new object[] {
            "115200",
            "19200",
            "57600",
            "9600"});
            this.comboBoxBoudRate.Location = new System.Drawing.Point(6, 46);
            this.comboBoxBoudRate.Name = "comboBoxBoudRate";
            this.comboBoxBoudRate.Size = new System.Drawing.Size(117, 21);
            this.comboBoxBoudRate.Sorted = true;
            this.comboBoxBoudRate.TabIndex = 10;
            this.comboBoxBoudRate.SelectedIndexChanged += new System.EventHandler(this.comboBoxBoudRate_SelectedIndexChanged);
            // 
            // textBoxDeviceName
            // 
            this.textBoxDeviceName.Location = new System.Drawing.Point(6, 73);
            this.textBoxDeviceName.Name = "textBoxDeviceName";
            this.textBoxDeviceName.Size = new System.Drawing.Size(179, 20);
            this.textBoxDeviceName.TabIndex = 9;
            // 
            // buttonFindDevice
            // 
            this.buttonFindDevice.Location = new System.Drawing.Point(129, 19);
            this.buttonFindDevice.Name = "buttonFindDevice";
            this.buttonFindDevice.Size = new System.Drawing.Size(57, 48);
            this.buttonFindDevice.TabIndex = 8;
            this.buttonFindDevice.Text = "Поиск";
            this.buttonFindDevice.UseVisualStyleBackColor = true;
            this.buttonFindDevice.Click += new System.EventHandler(this.buttonFindDevice_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.buttonSend);
            this.groupBox3.Controls.Add(this.textBoxIn);
            this.groupBox3.Controls.Add(this.richTextBoxOut);
            this.groupBox3.Location = new System.Drawing.Point(224, 137);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(379, 106);
            this.groupBox3.TabIndex = 11;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Терминал";
            // 
            // buttonSend
            // 
            this.buttonSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSend.Location = new System.Drawing.Point(306, 70);
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.Size = new System.Drawing.Size(69, 25);
            this.buttonSend.TabIndex = 12;
            this.buttonSend.Text = "Отправить";
            this.buttonSend.UseVisualStyleBackColor = true;
            this.buttonSend.Click += new System.EventHandler(this.buttonSend_Click);
            // 
            // textBoxIn
            // 
            this.textBoxIn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxIn.Location = new System.Drawing.Point(6, 73);
            this.textBoxIn.MaxLength = 88;
            this.textBoxIn.Name = "textBoxIn";
            this.textBoxIn.Size = new System.Drawing.Size(294, 20);
            this.textBoxIn.TabIndex = 1;
            this.textBoxIn.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxIn_KeyPress);
            // 
            // richTextBoxOut
            // 
            this.richTextBoxOut.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextBoxOut.Location = new System.Drawing.Point(6, 18);
            this.richTextBoxOut.Name = "richTextBoxOut";
            this.richTextBoxOut.Size = new System.Drawing.Size(367, 49);
            this.richTextBoxOut.TabIndex = 0;
            this.richTextBoxOut.Text = "";
            // 
            // FormProgrReg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(616, 259);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormProgrReg";
            this.Text = "Программатор GalmeLin";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TextBox textBoxEncName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonChangeEnc;
        private System.Windows.Forms.Button buttonWriteEnc;
        private System.Windows.Forms.Button buttonWriteEvc;
        private System.Windows.Forms.Button buttonChangeEvc;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxEvcName;
        private System.Windows.Forms.ComboBox comboBoxComPort;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox textBoxDeviceName;
        private System.Windows.Forms.Button buttonFindDevice;
        private System.Windows.Forms.TextBox textBoxPsndName;
        private System.Windows.Forms.Button buttonWritePsnd;
        private System.Windows.Forms.Button buttonChangePsnd;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboBoxBoudRate;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox textBoxIn;
        private System.Windows.Forms.RichTextBox richTextBoxOut;
        private System.Windows.Forms.Button buttonSend;
    }
}
