/*
 * Reads a parameter XML file named by the first command-line argument, stores each parameter
 * element's name and text in BindingRequest.DicParam, and then deletes that file. The oper_id
 * parameter picks one BindingRequest operation, which returns an XmlDocument. An unknown oper_id,
 * or any exception the operation throws, produces an ERROR document instead. When res_file is not
 * empty, the resulting document is written to that path, which must not already exist.
 */
using System;
using System.Text;


using Diadoc.Api;
using Diadoc.Api.Proto;
using Diadoc.Api.Proto.Events;
using Diadoc.Api.Proto.Invoicing;

using System.IO;
using System.Xml;

using Protocol = Diadoc.Api.Proto;
namespace CytaBex
{
    static class Program
    {
        static void Main(string[] args)
        {
            
            // There is no argument check, so an empty args array throws IndexOutOfRangeException
            // before any file is read.
            string paramfile = args[0];
            

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(paramfile);

            // The walk expects a fixed layout: the first top-level node (such as an XML
            // declaration) is skipped, and the parameters are the children of the second child of
            // the next top-level node. A file with fewer nodes leaves a null node here, and the
            // next NextSibling access throws NullReferenceException.
            XmlNode Node = xmlDoc.FirstChild;
            Node = Node.NextSibling.FirstChild;
            Node = Node.NextSibling.FirstChild;

            // Each sibling is one parameter, read until NextSibling runs out.
            for (; Node != null; Node = Node.NextSibling)
            {
                String sValue = "";
                // An element with no child node, such as <res_file/>, is stored with an empty
                // string.
                if (Node.FirstChild != null)
                {
                    // Only the first child node's Value is taken, so each parameter is expected to
                    // hold its text directly.
                    sValue = Node.FirstChild.Value;
                    // Line breaks are removed, so a value written over several lines arrives
                    // joined; for example "a\r\nb" becomes "ab".
                    sValue = sValue.Replace("\r", "");
                    sValue = sValue.Replace("\n", "");
                }
                BindingRequest.DicParam.Add(Node.Name, sValue);
            }
            // The parameter file is deleted before the operation runs, so it is gone even when the
            // operation later fails.
            System.IO.File.Delete(paramfile);


            // res_file is read before the try, so the output path is known whatever the operation
            // does.
            string resfile = BindingRequest.DicParam["res_file"];
            XmlDocument result;
            try
            {
                // Each case maps one oper_id string to one BindingRequest operation whose
                // XmlDocument becomes the result.
                switch (BindingRequest.DicParam["oper_id"])
                {
                    case "auth_sert":
                        result = BindingRequest.authUserCert();
                        break;
                    case "auth_loginpassw":
                        result = BindingRequest.authUser();
                        break;
                    case "get_personal_certificates":
                        result = BindingRequest.GetPersCertificates(false, false);
                        break;
                    case "get_counter_agents":
                        result = BindingRequest.GetCounterAgents();
                        break;
                    case "get_my_organizations":
                        result = BindingRequest.GetMyOrganizations();
                        break;
                    case "get_departaments":
                        result = BindingRequest.GetDepartaments();
                        break;
                    case "get_my_organizations_and_departaments":
                        result = BindingRequest.GetMyOrganizationsAndDepartaments();
                        break;
                    case "get_my_organizations_by_innlist":
                       result = BindingRequest.GetOrganizationsByInnList();
                        break;

                    case "get_documents":
                        result = BindingRequest.GetDocuments();
                        break;
                    case "send_file":
                        result = BindingRequest.SendFile();
                        break;
                    case "send_pachka":
                        result = BindingRequest.SendPachka();
                        break;

                    case "send_file2":
                        result = BindingRequest.SendFile2();
                        break;
                    case "get_organizations_by_innlist":
                        result = BindingRequest.GetOrganizationsByInns();
                        break;
                    case "requested_signature_rejection":
                        result = BindingRequest.RequestedSignatureRejection();
                        break;
                    case "revocation_request":
                        result = BindingRequest.RevocationRequest();
                        break;
                    case "invoice_document_receipt":
                        result = BindingRequest.InvoiceConfirmationAndSendInvoiceReceipt();
                        break;
                    case "acquire_counteragent":
                        result = BindingRequest.AcquireCounteragent();
                        break;
                    case "break_with_counteragent":
                        result = BindingRequest.BreakWithCounteragent();
                        break;
                    case "delete_doc":
                        result = BindingRequest.DeleteDoc();
                        break;
                    case "view_doc":
                        result = BindingRequest.GeneratePrintForm();
                        break;
                    case "sign_send_docs":
                        result = BindingRequest.SignAndSendDocuments();
                        break;
                    case "get_ini_file":
                        result = BindingRequest.SignAndSendDocuments();
                        break;
                    case "sign_send_act_buyer":
                        result = BindingRequest.SendAcceptanceCertificateBuyerTitle();
                        break;
                    case "sign_send_act_buyer_old":
                        result = BindingRequest.SendAcceptanceCertificateBuyerTitleOld();
                        break;
                    case "sign_send_torg12_buyer":
                        result = BindingRequest.SendTorg12BuyerTitle();
                        break;
                    case "sign_send_torg12_buyer_old":
                        result = BindingRequest.SendTorg12BuyerTitleOld();
                        break;
                    case "sign_send_upd_dop_buyer":
                        result = BindingRequest.SendUpdDopBuyerTitle();
                        break;
                    case "get_message":
                        result = BindingRequest.GetMessage();
                        break;
                    case "download_file_zip":
                        result = BindingRequest.DownLoadDocumentZip();
                        break;
                    default:
                        // An unknown command yields an ERROR document rather than an exception, so
                        // a result file is still written.
                        result = new XmlDocument();
                        result.LoadXml(@"<ERROR Message='Значение команды отсутствует'></ERROR>");
                        break;
                }
            }
            catch (Exception e)
            {
                result = new XmlDocument();
                string s = "";
                // The angle brackets are swapped so that exception text cannot open or close XML
                // elements when the string is parsed below.
                Func<string, string> noTags = text => text.Replace('<', '[').Replace('>', ']');
                // Without an inner exception the source, message and stack trace are reported;
                // with one, only the outer and inner messages are.
                if (e.InnerException == null)
                {
                    s = string.Format("<ERROR>" +
                        ",,Источник : {0}\r\n" +
                        ",Сообщение :\r\n{1}\r\n" +
                        ",Стек :\r\n{2}" +
                        "</ERROR>",
                        e.Source, noTags(e.Message), noTags(e.StackTrace));
                }
                else
                {
                    s = string.Format("<ERROR>{0}" +
                        ",Exeption={1}" +
                        "</ERROR>", noTags(e.Message), noTags(e.InnerException.Message));
                }
                // Every '&' becomes '-' so that an exception text holding an ampersand can still
                // be parsed by LoadXml; '<' and '>' of the messages and the stack (Mono names a frame's
                // module <mvid>) become '[' and ']'.
                s = s.Replace("&", "-");
                result.LoadXml(s);
            }
            // An empty res_file means the result is built but not saved anywhere.
            if (resfile != string.Empty)
            {
                FileStream fresfile = null;
                try
                {
                    // CreateNew throws IOException if the file already exists, and that exception
                    // is not caught here, so an existing file is never overwritten.
                    fresfile = new FileStream(resfile, FileMode.CreateNew);

                    // Encoding.Default makes the saved text use the runtime's default encoding
                    // rather than a fixed one.
                    using (System.IO.StreamWriter file = new System.IO.StreamWriter(fresfile, Encoding.Default))
                    {
                        result.Save(file);
                    }
                }

                finally
                {
                    // The finally block releases the stream even when the StreamWriter constructor
                    // or Save throws before the using block has disposed it.
                    if (fresfile != null)
                        fresfile.Dispose();
                }

            }
            
        }
    }
}
