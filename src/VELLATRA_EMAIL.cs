/*
 * Builds a plain-text SMTP message with a GBK-encoded subject and body, addressed to every entry
 * in a recipient list and optionally carrying file attachments, then sends it with the given
 * server, port, credentials and SSL setting. The two methods repeat the same building steps and
 * differ only in how they report the outcome: one pops up a dialog, the other returns a string.
 * Each call creates its own client and message, so no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Mail;
using System.Windows.Forms;
using System.Net;

namespace VellaRio
{
    public class VELLATRA_EMAIL
    {
      /// <summary>
      /// Shows a dialog on success or the exception's message on a failed send; errors raised while
      /// building the message, such as a malformed address or a missing attachment file, occur
      /// before the try block and propagate to the caller.
      /// </summary>
      public static void SendMail(string sSmtpServer, int iPort, string sSendEMail, string sUser, string sPsw, bool bSSL, List<string> lReciveAddressList,string sSubject ,string sContent, Dictionary<string,string> dAttachFile)
      {
          SmtpClient client = new SmtpClient(sSmtpServer,iPort);//第一2个个参数分别是smtp服务器地址，端口
          client.Credentials = new NetworkCredential(sUser, sPsw);
          client.EnableSsl = bSSL;
         
          
          MailMessage mail = new MailMessage();
          mail.SubjectEncoding = System.Text.Encoding.GetEncoding("GBK");//邮件的编码和body的编码
          mail.BodyEncoding = System.Text.Encoding.GetEncoding("GBK");
          mail.Priority = MailPriority.Normal;//优先级
          mail.IsBodyHtml = false;//是否是为html格式
          mail.From = new MailAddress(sSendEMail);//邮件发送地址（昵称+邮箱地址）
          // Every string becomes a To recipient; a null list throws here before anything is sent.
          foreach(string sAddress in lReciveAddressList)
          {
              mail.To.Add(sAddress);//EMAIL地址（昵称+邮箱地址）
          }
          mail.Subject = sSubject;
          mail.Body = sContent; 
          //添加附件
          if (dAttachFile != null)
          {
                // Each key becomes the attachment name the recipient sees, while its value is the
                // file path the attachment is read from.
                foreach (string sKey in dAttachFile.Keys)
                {
                    Attachment atta = new Attachment(dAttachFile[sKey]);
                    atta.Name = sKey;
                    mail.Attachments.Add(atta);
                }
          }


          try
          {
              client.Send(mail);
              MessageBox.Show("邮件发送成功！", "提示",
                                  MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          }

          catch (Exception ex)
          {
              MessageBox.Show(ex.Message);
          }
          finally
          {
              // Disposing the message also disposes its attachments, releasing their open files
              // whether the send succeeded or failed.
              mail.Dispose();
          }

      }


      /// <summary>
      /// Runs the same steps as SendMail but shows no dialog, leaving the caller to decide how to
      /// report the result.
      /// </summary>
      public static string SendMailNoMsgBox(string sSmtpServer, int iPort, string sSendEMail, string sUser, string sPsw, bool bSSL, List<string> lReciveAddressList, string sSubject, string sContent, Dictionary<string, string> dAttachFile)
      {
          SmtpClient client = new SmtpClient(sSmtpServer, iPort);//第一2个个参数分别是smtp服务器地址，端口
          client.Credentials = new NetworkCredential(sUser, sPsw);
          client.EnableSsl = bSSL;


          MailMessage mail = new MailMessage();
          mail.SubjectEncoding = System.Text.Encoding.GetEncoding("GBK");//邮件的编码和body的编码
          mail.BodyEncoding = System.Text.Encoding.GetEncoding("GBK");
          mail.Priority = MailPriority.Normal;//优先级
          mail.IsBodyHtml = false;//是否是为html格式
          mail.From = new MailAddress(sSendEMail);//邮件发送地址（昵称+邮箱地址）
          foreach (string sAddress in lReciveAddressList)
          {
              mail.To.Add(sAddress);//EMAIL地址（昵称+邮箱地址）
          }
          mail.Subject = sSubject;
          mail.Body = sContent;
          //添加附件
          if (dAttachFile != null)
          {
              foreach (string sKey in dAttachFile.Keys)
              {
                  Attachment atta = new Attachment(dAttachFile[sKey]);
                  atta.Name = sKey;
                  mail.Attachments.Add(atta);
              }
          }

          // An empty string means the send succeeded; otherwise it holds the exception message.
          string sReturn;
          try
          {
              client.Send(mail);
              sReturn = "";
          }
          catch (Exception ex)
          {
              sReturn = ex.Message;
          }
          finally
          {
              mail.Dispose();
          }
          return sReturn;
      }

    }
}
