namespace RENBERIO.Poved
{
    internal partial class MainForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.tabPane = new System.Windows.Forms.TabControl();
            this.tabConfirm = new System.Windows.Forms.TabPage();
            this.btnDownloadFssCert = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnReceiverCertView = new System.Windows.Forms.Button();
            this.btnChooseReceiverCert = new System.Windows.Forms.Button();
            this.tedReceiverCert = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnSenderCertView = new System.Windows.Forms.Button();
            this.btnChooseSenderCert = new System.Windows.Forms.Button();
            this.tedSenderCert = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lbGateName = new System.Windows.Forms.Label();
            this.cbFssGate = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lbHeader = new System.Windows.Forms.Label();
            this.tabContent = new System.Windows.Forms.TabPage();
            this.meContent = new System.Windows.Forms.RichTextBox();
            this.tabResult = new System.Windows.Forms.TabPage();
            this.label12 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btnReceiverCertViewRes = new System.Windows.Forms.Button();
            this.btnChooseReceiverCertResult = new System.Windows.Forms.Button();
            this.tedReceiverCertResult = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.btnSenderCertViewRes = new System.Windows.Forms.Button();
            this.btnChooseSenderCertResult = new System.Windows.Forms.Button();
            this.tedSenderCertResult = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tedStatusLong = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lbGateNameResult = new System.Windows.Forms.Label();
            this.cbFssGateResult = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.btnChange = new System.Windows.Forms.Button();
            this.tedSrvId = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tabLog = new System.Windows.Forms.TabPage();
            this.logBox = new System.Windows.Forms.RichTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnSaveLog = new System.Windows.Forms.Button();
            this.btnSend = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.tabPane.SuspendLayout();
            this.tabConfirm.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabContent.SuspendLayout();
            this.tabResult.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabLog.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPane
            // 
            this.tabPane.Controls.Add(this.tabConfirm);
            this.tabPane.Controls.Add(this.tabContent);
            this.tabPane.Controls.Add(this.tabResult);
            this.tabPane.Controls.Add(this.tabLog);
            this.tabPane.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabPane.Location = new System.Drawing.Point(0, 0);
            this.tabPane.Name = "tabPane";
            this.tabPane.SelectedIndex = 0;
            this.tabPane.Size = new System.Drawing.Size(674, 454);
            this.tabPane.TabIndex = 0;
            // 
            // tabConfirm
            // 
            this.tabConfirm.Controls.Add(this.btnDownloadFssCert);
            this.tabConfirm.Controls.Add(this.groupBox1);
            this.tabConfirm.Controls.Add(this.lbGateName);
            this.tabConfirm.Controls.Add(this.cbFssGate);
            this.tabConfirm.Controls.Add(this.label1);
            this.tabConfirm.Controls.Add(this.lbHeader);
            this.tabConfirm.Location = new System.Drawing.Point(4, 22);
            this.tabConfirm.Name = "tabConfirm";
            this.tabConfirm.Padding = new System.Windows.Forms.Padding(3);
            this.tabConfirm.Size = new System.Drawing.Size(666, 428);
            this.tabConfirm.TabIndex = 0;
            this.tabConfirm.Text = "Подтверждение кода ОКВЭД";
            this.tabConfirm.UseVisualStyleBackColor = true;
            // 
            // btnDownloadFssCert
            // 
            this.btnDownloadFssCert.Location = new System.Drawing.Point(25, 219);
            this.btnDownloadFssCert.Name = "btnDownloadFssCert";
            this.btnDownloadFssCert.Size = new System.Drawing.Size(338, 23);
            this.btnDownloadFssCert.TabIndex = 5;
            this.btnDownloadFssCert.Text = "Скачать и установить сертификаты СФР/ФСС";
            this.btnDownloadFssCert.UseVisualStyleBackColor = true;
            this.btnDownloadFssCert.Click += new System.EventHandler(this.btnDownloadFssCert_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnReceiverCertView);
            this.groupBox1.Controls.Add(this.btnChooseReceiverCert);
            this.groupBox1.Controls.Add(this.tedReceiverCert);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.btnSenderCertView);
            this.groupBox1.Controls.Add(this.btnChooseSenderCert);
            this.groupBox1.Controls.Add(this.tedSenderCert);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(8, 85);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(650, 128);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Сертификаты отправителя и получателя";
            // 
            // btnReceiverCertView
            // 
            this.btnReceiverCertView.Location = new System.Drawing.Point(486, 90);
            this.btnReceiverCertView.Name = "btnReceiverCertView";
            this.btnReceiverCertView.Size = new System.Drawing.Size(75, 23);
            this.btnReceiverCertView.TabIndex = 7;
            this.btnReceiverCertView.Text = "Просмотр";
            this.btnReceiverCertView.UseVisualStyleBackColor = true;
            this.btnReceiverCertView.Click += new System.EventHandler(this.btnReceiverCertView_Click);
            // 
            // btnChooseReceiverCert
            // 
            this.btnChooseReceiverCert.Location = new System.Drawing.Point(447, 90);
            this.btnChooseReceiverCert.Name = "btnChooseReceiverCert";
            this.btnChooseReceiverCert.Size = new System.Drawing.Size(33, 23);
            this.btnChooseReceiverCert.TabIndex = 6;
            this.btnChooseReceiverCert.Text = "...";
            this.btnChooseReceiverCert.UseVisualStyleBackColor = true;
            this.btnChooseReceiverCert.Click += new System.EventHandler(this.btnChooseReceiverCert_Click);
            // 
            // tedReceiverCert
            // 
            this.tedReceiverCert.Location = new System.Drawing.Point(11, 93);
            this.tedReceiverCert.Name = "tedReceiverCert";
            this.tedReceiverCert.ReadOnly = true;
            this.tedReceiverCert.Size = new System.Drawing.Size(430, 20);
            this.tedReceiverCert.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 76);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(459, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Сертификат получателя: сертификат уполномоченного лица СФР/ФСС для шифрования";
            // 
            // btnSenderCertView
            // 
            this.btnSenderCertView.Location = new System.Drawing.Point(486, 40);
            this.btnSenderCertView.Name = "btnSenderCertView";
            this.btnSenderCertView.Size = new System.Drawing.Size(75, 23);
            this.btnSenderCertView.TabIndex = 3;
            this.btnSenderCertView.Text = "Просмотр";
            this.btnSenderCertView.UseVisualStyleBackColor = true;
            this.btnSenderCertView.Click += new System.EventHandler(this.btnSenderCertView_Click);
            // 
            // btnChooseSenderCert
            // 
            this.btnChooseSenderCert.Location = new System.Drawing.Point(447, 40);
            this.btnChooseSenderCert.Name = "btnChooseSenderCert";
            this.btnChooseSenderCert.Size = new System.Drawing.Size(33, 23);
            this.btnChooseSenderCert.TabIndex = 2;
            this.btnChooseSenderCert.Text = "...";
            this.btnChooseSenderCert.UseVisualStyleBackColor = true;
            this.btnChooseSenderCert.Click += new System.EventHandler(this.btnChooseSenderCert_Click);
            // 
            // tedSenderCert
            // 
            this.tedSenderCert.Location = new System.Drawing.Point(11, 43);
            this.tedSenderCert.Name = "tedSenderCert";
            this.tedSenderCert.ReadOnly = true;
            this.tedSenderCert.Size = new System.Drawing.Size(430, 20);
            this.tedSenderCert.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 26);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(375, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Сертификат отправителя: сертификат лица, подписывающего документ";
            // 
            // lbGateName
            // 
            this.lbGateName.AutoSize = true;
            this.lbGateName.Location = new System.Drawing.Point(417, 49);
            this.lbGateName.Name = "lbGateName";
            this.lbGateName.Size = new System.Drawing.Size(35, 13);
            this.lbGateName.TabIndex = 3;
            this.lbGateName.Text = "label2";
            // 
            // cbFssGate
            // 
            this.cbFssGate.FormattingEnabled = true;
            this.cbFssGate.Items.AddRange(new object[] {
            "Рабочий режим",
            "Тестовый режим"});
            this.cbFssGate.Location = new System.Drawing.Point(171, 46);
            this.cbFssGate.Name = "cbFssGate";
            this.cbFssGate.Size = new System.Drawing.Size(240, 21);
            this.cbFssGate.TabIndex = 2;
            this.cbFssGate.SelectedIndexChanged += new System.EventHandler(this.cbFssGate_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(10, 46);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(144, 31);
            this.label1.TabIndex = 1;
            this.label1.Text = "Шлюз отправки отчетности в СФР/ФСС";
            // 
            // lbHeader
            // 
            this.lbHeader.AutoSize = true;
            this.lbHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbHeader.Location = new System.Drawing.Point(12, 12);
            this.lbHeader.Name = "lbHeader";
            this.lbHeader.Size = new System.Drawing.Size(421, 13);
            this.lbHeader.TabIndex = 0;
            this.lbHeader.Text = "Отправка документа Подтверждение кода ОКВЭД за 1 квартал 2019";
            // 
            // tabContent
            // 
            this.tabContent.Controls.Add(this.meContent);
            this.tabContent.Location = new System.Drawing.Point(4, 22);
            this.tabContent.Name = "tabContent";
            this.tabContent.Padding = new System.Windows.Forms.Padding(3);
            this.tabContent.Size = new System.Drawing.Size(666, 428);
            this.tabContent.TabIndex = 3;
            this.tabContent.Text = "ПОВЭД";
            this.tabContent.UseVisualStyleBackColor = true;
            // 
            // meContent
            // 
            this.meContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.meContent.Location = new System.Drawing.Point(3, 3);
            this.meContent.Name = "meContent";
            this.meContent.ReadOnly = true;
            this.meContent.Size = new System.Drawing.Size(660, 422);
            this.meContent.TabIndex = 0;
            this.meContent.Text = "";
            // 
            // tabResult
            // 
            this.tabResult.Controls.Add(this.label12);
            this.tabResult.Controls.Add(this.groupBox3);
            this.tabResult.Controls.Add(this.groupBox2);
            this.tabResult.Location = new System.Drawing.Point(4, 22);
            this.tabResult.Name = "tabResult";
            this.tabResult.Padding = new System.Windows.Forms.Padding(3);
            this.tabResult.Size = new System.Drawing.Size(666, 428);
            this.tabResult.TabIndex = 1;
            this.tabResult.Text = "Получение результата запроса";
            this.tabResult.UseVisualStyleBackColor = true;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label12.Location = new System.Drawing.Point(14, 402);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(506, 13);
            this.label12.TabIndex = 6;
            this.label12.Text = "Для проверки текущего состояния документооборота нажмите кнопку \"Обновить\"";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btnReceiverCertViewRes);
            this.groupBox3.Controls.Add(this.btnChooseReceiverCertResult);
            this.groupBox3.Controls.Add(this.tedReceiverCertResult);
            this.groupBox3.Controls.Add(this.label10);
            this.groupBox3.Controls.Add(this.btnSenderCertViewRes);
            this.groupBox3.Controls.Add(this.btnChooseSenderCertResult);
            this.groupBox3.Controls.Add(this.tedSenderCertResult);
            this.groupBox3.Controls.Add(this.label11);
            this.groupBox3.Location = new System.Drawing.Point(8, 228);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(650, 128);
            this.groupBox3.TabIndex = 5;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Сертификаты отправителя и получателя";
            // 
            // btnReceiverCertViewRes
            // 
            this.btnReceiverCertViewRes.Location = new System.Drawing.Point(486, 90);
            this.btnReceiverCertViewRes.Name = "btnReceiverCertViewRes";
            this.btnReceiverCertViewRes.Size = new System.Drawing.Size(75, 23);
            this.btnReceiverCertViewRes.TabIndex = 7;
            this.btnReceiverCertViewRes.Text = "Просмотр";
            this.btnReceiverCertViewRes.UseVisualStyleBackColor = true;
            this.btnReceiverCertViewRes.Click += new System.EventHandler(this.btnReceiverCertViewRes_Click);
            // 
            // btnChooseReceiverCertResult
            // 
            this.btnChooseReceiverCertResult.Location = new System.Drawing.Point(447, 90);
            this.btnChooseReceiverCertResult.Name = "btnChooseReceiverCertResult";
            this.btnChooseReceiverCertResult.Size = new System.Drawing.Size(33, 23);
            this.btnChooseReceiverCertResult.TabIndex = 6;
            this.btnChooseReceiverCertResult.Text = "...";
            this.btnChooseReceiverCertResult.UseVisualStyleBackColor = true;
            this.btnChooseReceiverCertResult.Click += new System.EventHandler(this.btnChooseReceiverCertResult_Click);
            // 
            // tedReceiverCertResult
            // 
            this.tedReceiverCertResult.Location = new System.Drawing.Point(11, 93);
            this.tedReceiverCertResult.Name = "tedReceiverCertResult";
            this.tedReceiverCertResult.ReadOnly = true;
            this.tedReceiverCertResult.Size = new System.Drawing.Size(430, 20);
            this.tedReceiverCertResult.TabIndex = 5;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(8, 76);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(459, 13);
            this.label10.TabIndex = 4;
            this.label10.Text = "Сертификат получателя: сертификат уполномоченного лица СФР/ФСС для шифрования";
            // 
            // btnSenderCertViewRes
            // 
            this.btnSenderCertViewRes.Location = new System.Drawing.Point(486, 40);
            this.btnSenderCertViewRes.Name = "btnSenderCertViewRes";
            this.btnSenderCertViewRes.Size = new System.Drawing.Size(75, 23);
            this.btnSenderCertViewRes.TabIndex = 3;
            this.btnSenderCertViewRes.Text = "Просмотр";
            this.btnSenderCertViewRes.UseVisualStyleBackColor = true;
            this.btnSenderCertViewRes.Click += new System.EventHandler(this.btnSenderCertViewRes_Click);
            // 
            // btnChooseSenderCertResult
            // 
            this.btnChooseSenderCertResult.Location = new System.Drawing.Point(447, 40);
            this.btnChooseSenderCertResult.Name = "btnChooseSenderCertResult";
            this.btnChooseSenderCertResult.Size = new System.Drawing.Size(33, 23);
            this.btnChooseSenderCertResult.TabIndex = 2;
            this.btnChooseSenderCertResult.Text = "...";
            this.btnChooseSenderCertResult.UseVisualStyleBackColor = true;
            this.btnChooseSenderCertResult.Click += new System.EventHandler(this.btnChooseSenderCertResult_Click);
            // 
            // tedSenderCertResult
            // 
            this.tedSenderCertResult.Location = new System.Drawing.Point(11, 43);
            this.tedSenderCertResult.Name = "tedSenderCertResult";
            this.tedSenderCertResult.ReadOnly = true;
            this.tedSenderCertResult.Size = new System.Drawing.Size(430, 20);
            this.tedSenderCertResult.TabIndex = 1;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(8, 26);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(375, 13);
            this.label11.TabIndex = 0;
            this.label11.Text = "Сертификат отправителя: сертификат лица, подписывающего документ";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.tedStatusLong);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.lbGateNameResult);
            this.groupBox2.Controls.Add(this.cbFssGateResult);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.btnChange);
            this.groupBox2.Controls.Add(this.tedSrvId);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Location = new System.Drawing.Point(8, 6);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(650, 216);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Сведения о документообороте с СФР/ФСС";
            // 
            // tedStatusLong
            // 
            this.tedStatusLong.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tedStatusLong.Location = new System.Drawing.Point(156, 99);
            this.tedStatusLong.Name = "tedStatusLong";
            this.tedStatusLong.Size = new System.Drawing.Size(425, 58);
            this.tedStatusLong.TabIndex = 8;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(52, 99);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(98, 26);
            this.label7.TabIndex = 7;
            this.label7.Text = "Статус документа\r\nв СФР/ФСС";
            // 
            // lbGateNameResult
            // 
            this.lbGateNameResult.AutoSize = true;
            this.lbGateNameResult.Location = new System.Drawing.Point(402, 64);
            this.lbGateNameResult.Name = "lbGateNameResult";
            this.lbGateNameResult.Size = new System.Drawing.Size(35, 13);
            this.lbGateNameResult.TabIndex = 6;
            this.lbGateNameResult.Text = "label2";
            // 
            // cbFssGateResult
            // 
            this.cbFssGateResult.FormattingEnabled = true;
            this.cbFssGateResult.Items.AddRange(new object[] {
            "Рабочий режим",
            "Тестовый режим"});
            this.cbFssGateResult.Location = new System.Drawing.Point(156, 61);
            this.cbFssGateResult.Name = "cbFssGateResult";
            this.cbFssGateResult.Size = new System.Drawing.Size(240, 21);
            this.cbFssGateResult.TabIndex = 5;
            this.cbFssGateResult.SelectedIndexChanged += new System.EventHandler(this.cbFssGateResult_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(9, 61);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(141, 31);
            this.label6.TabIndex = 4;
            this.label6.Text = "Шлюз приема отчетности в СФР/ФСС";
            // 
            // btnChange
            // 
            this.btnChange.Location = new System.Drawing.Point(486, 23);
            this.btnChange.Name = "btnChange";
            this.btnChange.Size = new System.Drawing.Size(75, 23);
            this.btnChange.TabIndex = 2;
            this.btnChange.Text = "Изменить";
            this.btnChange.UseVisualStyleBackColor = true;
            this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
            // 
            // tedSrvId
            // 
            this.tedSrvId.Location = new System.Drawing.Point(156, 25);
            this.tedSrvId.Name = "tedSrvId";
            this.tedSrvId.Size = new System.Drawing.Size(315, 20);
            this.tedSrvId.TabIndex = 1;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(6, 25);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(144, 36);
            this.label4.TabIndex = 0;
            this.label4.Text = "Идентификатор запроса, присвоенный в СФР/ФСС";
            // 
            // tabLog
            // 
            this.tabLog.Controls.Add(this.logBox);
            this.tabLog.Controls.Add(this.panel1);
            this.tabLog.Location = new System.Drawing.Point(4, 22);
            this.tabLog.Name = "tabLog";
            this.tabLog.Padding = new System.Windows.Forms.Padding(3);
            this.tabLog.Size = new System.Drawing.Size(666, 428);
            this.tabLog.TabIndex = 2;
            this.tabLog.Text = "Протокол";
            this.tabLog.UseVisualStyleBackColor = true;
            // 
            // logBox
            // 
            this.logBox.BackColor = System.Drawing.SystemColors.Window;
            this.logBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logBox.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.logBox.Location = new System.Drawing.Point(3, 3);
            this.logBox.Name = "logBox";
            this.logBox.ReadOnly = true;
            this.logBox.Size = new System.Drawing.Size(660, 393);
            this.logBox.TabIndex = 0;
            this.logBox.Text = "";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnSaveLog);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(3, 396);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(660, 29);
            this.panel1.TabIndex = 2;
            // 
            // btnSaveLog
            // 
            this.btnSaveLog.Location = new System.Drawing.Point(555, 3);
            this.btnSaveLog.Name = "btnSaveLog";
            this.btnSaveLog.Size = new System.Drawing.Size(100, 23);
            this.btnSaveLog.TabIndex = 1;
            this.btnSaveLog.Text = "Сохранить";
            this.btnSaveLog.UseVisualStyleBackColor = true;
            this.btnSaveLog.Click += new System.EventHandler(this.btnSaveLog_Click);
            // 
            // btnSend
            // 
            this.btnSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSend.Location = new System.Drawing.Point(12, 466);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(100, 23);
            this.btnSend.TabIndex = 1;
            this.btnSend.Text = "Обновить";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.Location = new System.Drawing.Point(562, 466);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Закрыть";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "txt";
            this.saveFileDialog.Filter = "Text Files (*.txt)|*.txt";
            this.saveFileDialog.Title = "Укажите путь для сохранения файла";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(674, 501);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.tabPane);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Отправка данных в СФР/ФСС";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.tabPane.ResumeLayout(false);
            this.tabConfirm.ResumeLayout(false);
            this.tabConfirm.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabContent.ResumeLayout(false);
            this.tabResult.ResumeLayout(false);
            this.tabResult.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tabLog.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabPane;
        private System.Windows.Forms.TabPage tabConfirm;
        private System.Windows.Forms.TabPage tabResult;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TabPage tabLog;
        private System.Windows.Forms.Label lbGateName;
        private System.Windows.Forms.ComboBox cbFssGate;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lbHeader;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnReceiverCertView;
        private System.Windows.Forms.Button btnChooseReceiverCert;
        private System.Windows.Forms.TextBox tedReceiverCert;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnSenderCertView;
        private System.Windows.Forms.Button btnChooseSenderCert;
        private System.Windows.Forms.TextBox tedSenderCert;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnDownloadFssCert;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btnReceiverCertViewRes;
        private System.Windows.Forms.Button btnChooseReceiverCertResult;
        private System.Windows.Forms.TextBox tedReceiverCertResult;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Button btnSenderCertViewRes;
        private System.Windows.Forms.Button btnChooseSenderCertResult;
        private System.Windows.Forms.TextBox tedSenderCertResult;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label tedStatusLong;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lbGateNameResult;
        private System.Windows.Forms.ComboBox cbFssGateResult;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button btnChange;
        private System.Windows.Forms.TextBox tedSrvId;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.RichTextBox logBox;
        private System.Windows.Forms.TabPage tabContent;
        private System.Windows.Forms.RichTextBox meContent;
        private System.Windows.Forms.Button btnSaveLog;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
    }
}
