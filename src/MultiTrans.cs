/*
 * Collects one amount per port, then after processing stores a result and a fee result per port
 * and derives totals and a summary text from them. getFees asks the EasyIntegrator for each port's
 * fee and caches the sums until the port count grows or AddTransaction changes an existing amount.
 * Clear empties all three tables and the fee cache. setResults and setResultsTimeout use
 * Hashtable.Add, so each port can take one result between Clear calls.
 */
namespace cyredex
{
    using System;
    using System.Collections;
    using System.Windows.Forms;

    public sealed class MultiTrans
    {
        private EasyIntegrator easyIntegrator;
        /// <summary>
        /// Maps a port string to its requested amount as a boxed double; resultsList and
        /// resultsFeeList use the same port keys.
        /// </summary>
        internal Hashtable transList = null;
        internal Hashtable resultsList = null;
        internal Hashtable resultsFeeList = null;
        private int feesQueried = 0;
        private double creditFee = 0.0;
        private double debitFee = 0.0;

        public MultiTrans(EasyIntegrator easyIntegrator)
        {
            this.easyIntegrator = easyIntegrator;
            this.transList = new Hashtable();
            this.resultsList = new Hashtable();
            this.resultsFeeList = new Hashtable();
        }

        /// <summary>
        /// A repeated port adds to its amount, so 10 then 5 on the same port gives 15, and it
        /// resets feesQueried so the next fee read queries again. A new port is picked up by
        /// getFees because the count grows.
        /// </summary>
        public void AddTransaction(string Port, double Amount)
        {
            if (this.transList.ContainsKey(Port))
            {
                double am = (double)this.transList[Port];
                this.transList[Port] = am + Amount;
                this.feesQueried = 0;
            }
            else
            {
                this.transList.Add(Port, Amount);
            }
            EasyIntegrator.log.log("AddTrans: Port: " + Port + " - Amount: " + CIPUtils.formatAsAmount(Amount));
        }

        /// <summary>
        /// Returns null for a port with no result, since the Hashtable indexer gives null for a
        /// missing key.
        /// </summary>
        public ResultsFields GetResults(string Port)
        {
            EasyIntegrator.log.log("GetResults: Port: " + Port);
            return (ResultsFields)this.resultsList[Port];
        }

        public ResultsFields GetFeeResults(string Port)
        {
            EasyIntegrator.log.log("GetFeeResults: Port: " + Port);
            return (ResultsFields)this.resultsFeeList[Port];
        }

        internal double AmountCreditFee
        {
            get
            {
                return this.getFees(true);
            }
        }

        internal double AmountDebitFee
        {
            get
            {
                return this.getFees(false);
            }
        }

        internal double Amount
        {
            get
            {
                double amount = 0.0;
                foreach (string i in this.transList.Keys)
                {
                    amount += (double)this.transList[i];
                }
                return amount;
            }
        }

        public void Clear()
        {
            this.transList.Clear();
            this.resultsList.Clear();
            this.resultsFeeList.Clear();
            this.feesQueried = 0;
            this.creditFee = 0.0;
            this.debitFee = 0.0;
        }

        /// <summary>
        /// Adding a port that already has a result throws, because Hashtable.Add rejects duplicate
        /// keys.
        /// </summary>
        internal void setResults(string port, EasyIntegrator easyIntegrator)
        {
            ResultsFields rf = easyIntegrator.resultsFields.clone(easyIntegrator);
            this.resultsList.Add(port, rf);
            ResultsFields fr = easyIntegrator.resultsFeeFields.cloneFees(easyIntegrator);
            this.resultsFeeList.Add(port, fr);
        }

        /// <summary>
        /// Builds one line per port in the form "Name: $amount - Approved: message". The fee line
        /// appears only when approved fees exceed 0, and "Server Not Responding" appears only when
        /// neither a result nor an approved fee produced any text.
        /// </summary>
        internal string showResults()
        {
            ResultsFields r;
            string st = "";
            foreach (string port in this.resultsList.Keys)
            {
                r = (ResultsFields)this.resultsList[port];
                st = st + r.receiptFields.LicenseName + ": $" + CIPUtils.formatAsAmount(r.AmountProcessed) + " - ";
                if (r.ResultStatus)
                {
                    st = st + "Approved: ";
                }
                else
                {
                    st = st + "Declined: ";
                }
                st = st + r.ResultMessage;
                st = st + "\r\n";
            }
            if (this.AmountFeeApproved() > 0.0)
            {
                st = st + "Fees: $" + CIPUtils.formatAsAmount(this.AmountFeeApproved()) + "\r\n";
            }
            if (st.Length == 0)
            {
                st = "Server Not Responding";
            }
            return st;
        }

        /// <summary>
        /// Records a declined "Timeout" result with no fee entry, so the fee totals skip this port
        /// while AmountProcessed still counts its amount.
        /// </summary>
        internal void setResultsTimeout(string port, double amountProcessed)
        {
            ResultsFields rf = new ResultsFields(this.easyIntegrator);
            rf.ResultStatus = false;
            rf.ResultMessage = "Timeout";
            rf.AmountProcessed = amountProcessed;
            this.resultsList.Add(port, rf);
        }

        internal int TransactionCount
        {
            get
            {
                return this.transList.Count;
            }
        }

        /// <summary>
        /// Sums every stored result, declined ones included; AmountApproved below counts only
        /// results whose ResultStatus is true.
        /// </summary>
        internal double AmountProcessed
        {
            get
            {
                double amount = 0.0;
                ResultsFields r;
                foreach (string port in this.resultsList.Keys)
                {
                    r = (ResultsFields)this.resultsList[port];
                    amount += r.AmountProcessed;
                }
                return amount;
            }
        }

        internal double AmountApproved
        {
            get
            {
                double amount = 0.0;
                ResultsFields r;
                foreach (string port in this.resultsList.Keys)
                {
                    r = (ResultsFields)this.resultsList[port];
                    if (r.ResultStatus)
                    {
                        amount += r.AmountProcessed;
                    }
                }
                return amount;
            }
        }

        /// <summary>
        /// Sums the fee results; a port that timed out has none.
        /// </summary>
        internal double AmountFeeProcessed()
        {
            double am = 0.0;
            ResultsFields ff;
            foreach (string port in this.resultsFeeList.Keys)
            {
                ff = (ResultsFields)this.resultsFeeList[port];
                am += ff.AmountFee;
            }
            return am;
        }

        internal double AmountFeeApproved()
        {
            double am = 0.0;
            ResultsFields ff;
            foreach (string port in this.resultsFeeList.Keys)
            {
                ff = (ResultsFields)this.resultsFeeList[port];
                if (ff.ResultStatus)
                {
                    am += ff.AmountFee;
                }
            }
            return am;
        }

        /// <summary>
        /// Fees are requested again only when the transaction count grows since the last query, or
        /// when AddTransaction changed the amount of a port.
        /// </summary>
        private double getFees(bool isCredit)
        {
            // Example: after two ports are added, feesQueried is 0 < 2, so both fees are fetched
            // and summed; a second read with still two ports reuses the cached sums.
            if (this.feesQueried < this.transList.Count)
            {
                this.creditFee = 0.0;
                this.debitFee = 0.0;
                double ca = 0.0;
                double da = 0.0;
                double amount;
                foreach (string port in this.transList.Keys)
                {
                    amount = (double)this.transList[port];
                    this.easyIntegrator.getFee(port, amount, ref ca, ref da);
                    this.creditFee += ca;
                    this.debitFee += da;
                }
            }
            // Recording the count after the query lets the credit and debit properties share one
            // round of getFee calls.
            this.feesQueried = this.transList.Count;
            if (isCredit)
            {
                return this.creditFee;
            }
            return this.debitFee;
        }
    }
}
