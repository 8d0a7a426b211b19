/*
 * Passes each call through to a new D_WordBank created for that call and returns its DataTable
 * unchanged. Every catch block rethrows with a bare throw, so callers see the original exception
 * and stack trace.
 */
using Reports.DAL;
using Reports.Model;
using System;
using System.Data;

namespace Reports.BLL
{
    public class B_WordBank
    {
        /// <summary>
        /// 取得单词银行的单词
        /// </summary>
        /// <param name="WordClassCode">单词类别</param>
        /// <param name="TypeCode">0 英文单词，1中文单词，2日语单词</param>
        /// <returns></returns>
        public DataTable GetWords(string WordClassCode, int TypeCode,string str=null)
        {
            try
            {
                // The optional str argument defaults to null and is forwarded as it is, together
                // with the class code and the 0/1/2 language type code.
                return new D_WordBank().GetWordsXml(WordClassCode,TypeCode, str);

            }
            catch (Exception ex)
            {
            
                throw;
            }
        }

        /// <summary>
        /// The date range and alarm group are forwarded without any check here, so a From later
        /// than To reaches the data layer as given.
        /// </summary>
        public DataTable GetAlarmLog(DateTime DateFrom, DateTime DateTo, string AlarmGroup)
        {
            try
            {
                return new D_WordBank().GetAlarmLog(DateFrom, DateTo, AlarmGroup);

            }
            catch (Exception ex)
            {

                throw;
            }
        }

        /// <summary>
        /// 获取多语言单词(传入FormName)
        /// </summary>
        /// <param name="FormName"></param>
        /// <returns></returns>
        public DataTable GetMultiLanguageWords(string FormName)
        {
            try
            {
                // Nothing is cached, so each call for the same FormName queries the data layer
                // again.
                return new D_WordBank().GetMultiLanguageWords(FormName);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 取选择用户org_user
        /// </summary>
        /// <returns></returns>
        public DataTable GetUser()
        {
            try
            {
                return new D_WordBank().GetUser();

            }
            catch (Exception ex)
            {

                throw;
            }
        }

    }
}
