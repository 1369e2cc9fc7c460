/*
 * Real-estate deal model built on Deal, with two concrete kinds that differ only in object type
 * and _type value. REDeal holds the property, the transaction timeline, and contact details for
 * the escrow, loan, agent, broker, assistant and tc parties, mostly as plain strings. Only name,
 * office, property_mls and the three address groups raise OnPropertyChanged on set; every other
 * setter just stores the value. REPurchase and RESale each offer a static Load that blocks until
 * Model.Load finishes and then casts the result to its own type.
 */
using CylaNix.Models.Objects;
using System;
using System.Threading.Tasks;

namespace CylaNix.Modules.Deal.Models
{
	using Task = System.Threading.Tasks.Task;
	/// <summary>
	/// Dates, checkpoints and party details below are stored as strings exactly as given. Nothing
	/// in this class parses, validates or cross-checks them.
	/// </summary>
	class REDeal : Deal
    {
        /// <summary>
        /// These three identifying fields notify listeners when set, like the address block that
        /// follows.
        /// </summary>
        string _name;
        public string name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("name"); }
        }

        string _office;
        public string office
        {
            get { return _office; }
            set { _office = value; OnPropertyChanged("office"); }
        }

        /// <summary>
        /// property_mls is a string, so leading zeros or letters in the value are kept as given.
        /// </summary>
        string _property_mls;
        public string property_mls
        {
            get { return _property_mls; }
            set { _property_mls = value; OnPropertyChanged("property_mls"); }
        }

        /// <summary>
        /// Property address. Together with the escrow and loan company addresses, these are the
        /// only multi-field groups in this class that raise OnPropertyChanged.
        /// </summary>
        string _primary_address_street;
        public string primary_address_street
        {
            get { return _primary_address_street; }
            set { _primary_address_street = value; OnPropertyChanged("primary_address_street"); }
        }

        string _primary_address_city;
        public string primary_address_city
        {
            get { return _primary_address_city; }
            set { _primary_address_city = value; OnPropertyChanged("primary_address_city"); }
        }

        string _primary_address_state;
        public string primary_address_state
        {
            get { return _primary_address_state; }
            set { _primary_address_state = value; OnPropertyChanged("primary_address_state"); }
        }

        string _primary_address_zip;
        public string primary_address_zip
        {
            get { return _primary_address_zip; }
            set { _primary_address_zip = value; OnPropertyChanged("primary_address_zip"); }
        }

        string _primary_address_country;
        public string primary_address_country
        {
            get { return _primary_address_country; }
            set { _primary_address_country = value; OnPropertyChanged("primary_address_country"); }
        }

        /// <summary>
        /// From here on most setters skip OnPropertyChanged, so a value assigned in code is not
        /// announced to bound views until something else refreshes them.
        /// </summary>
        string _offer_accepted_date;
        public string offer_accepted_date
        {
            get { return _offer_accepted_date; }
            set { _offer_accepted_date = value; }
        }

        /// <summary>
        /// property_type is free text; no list of allowed values is enforced here.
        /// </summary>
        string _property_type;
        public string property_type
        {
            get { return _property_type; }
            set { _property_type = value; }
        }

        /// <summary>
        /// Each *_due_in count is an int that starts at 0 on a new deal, while the matching
        /// *_due_date value is a string. Nothing in this class computes one from the other, so
        /// keeping a count and its date consistent is up to the caller.
        /// </summary>
        int _deposit_due_in;
        public int deposit_due_in
        {
            get { return _deposit_due_in; }
            set { _deposit_due_in = value; }
        }

        /// <summary>
        /// The string half of the deposit pair; an empty or null value is stored as it is.
        /// </summary>
        string _deposit_due_date;
        public string deposit_due_date
        {
            get { return _deposit_due_date; }
            set { _deposit_due_date = value; }
        }

        /// <summary>
        /// Investigations pair, with the same shape as the deposit pair: an int count and a
        /// separate string date.
        /// </summary>
        int _investigations_due_in;
        public int investigations_due_in
        {
            get { return _investigations_due_in; }
            set { _investigations_due_in = value; }
        }

        string _investigations_due_date;
        public string investigations_due_date
        {
            get { return _investigations_due_date; }
            set { _investigations_due_date = value; }
        }

        /// <summary>
        /// Loan contingency removal pair, again an int count beside an independent string date.
        /// </summary>
        int _loan_contingency_removal_due_in;
        public int loan_contingency_removal_due_in
        {
            get { return _loan_contingency_removal_due_in; }
            set { _loan_contingency_removal_due_in = value; }
        }

        string _loan_contingency_removal_due_date;
        public string loan_contingency_removal_due_date
        {
            get { return _loan_contingency_removal_due_date; }
            set { _loan_contingency_removal_due_date = value; }
        }

        /// <summary>
        /// Unlike the due_in counts, escrow_length is a string, so it may hold non-numeric text.
        /// close_of_escrow_date is likewise not derived from it.
        /// </summary>
        string _escrow_length;
        public string escrow_length
        {
            get { return _escrow_length; }
            set { _escrow_length = value; }
        }

        string _close_of_escrow_date;
        public string close_of_escrow_date
        {
            get { return _close_of_escrow_date; }
            set { _close_of_escrow_date = value; }
        }

        /// <summary>
        /// Timeline checkpoints come in sent/completed, received/signed, received/approved or
        /// scheduled/completed pairs. Each half is a separate string, and no order is enforced
        /// between the two halves.
        /// </summary>
        string _client_packet_sent;
        public string client_packet_sent
        {
            get { return _client_packet_sent; }
            set { _client_packet_sent = value; }
        }

        string _client_packet_completed;
        public string client_packet_completed
        {
            get { return _client_packet_completed; }
            set { _client_packet_completed = value; }
        }

        /// <summary>
        /// Home inspection pair; either half can be set without the other.
        /// </summary>
        string _home_inspection_scheduled;
        public string home_inspection_scheduled
        {
            get { return _home_inspection_scheduled; }
            set { _home_inspection_scheduled = value; }
        }

        string _home_inspection_completed;
        public string home_inspection_completed
        {
            get { return _home_inspection_completed; }
            set { _home_inspection_completed = value; }
        }

        /// <summary>
        /// Seller disclosures are tracked as received and signed rather than scheduled and
        /// completed.
        /// </summary>
        string _sellers_disclosures_recieved;
        public string sellers_disclosures_recieved
        {
            get { return _sellers_disclosures_recieved; }
            set { _sellers_disclosures_recieved = value; }
        }

        string _sellers_disclosures_signed;
        public string sellers_disclosures_signed
        {
            get { return _sellers_disclosures_signed; }
            set { _sellers_disclosures_signed = value; }
        }

        /// <summary>
        /// Termite inspection pair, stored the same way as the home inspection pair.
        /// </summary>
        string _termite_inspection_scheduled;
        public string termite_inspection_scheduled
        {
            get { return _termite_inspection_scheduled; }
            set { _termite_inspection_scheduled = value; }
        }

        string _termite_inspection_completed;
        public string termite_inspection_completed
        {
            get { return _termite_inspection_completed; }
            set { _termite_inspection_completed = value; }
        }

        /// <summary>
        /// Appraisal and repairs use the same scheduled/completed pair shape.
        /// </summary>
        string _appraisal_scheduled;
        public string appraisal_scheduled
        {
            get { return _appraisal_scheduled; }
            set { _appraisal_scheduled = value; }
        }

        string _appraisal_completed;
        public string appraisal_completed
        {
            get { return _appraisal_completed; }
            set { _appraisal_completed = value; }
        }

        string _repairs_scheduled;
        public string repairs_scheduled
        {
            get { return _repairs_scheduled; }
            set { _repairs_scheduled = value; }
        }

        string _repairs_completed;
        public string repairs_completed
        {
            get { return _repairs_completed; }
            set { _repairs_completed = value; }
        }

        /// <summary>
        /// Three numbered slots for other inspections. Each number pairs a scheduled field with a
        /// completed field, and there is no slot for a fourth inspection.
        /// </summary>
        string _other_inspection_scheduled_1;
        public string other_inspection_scheduled_1
        {
            get { return _other_inspection_scheduled_1; }
            set { _other_inspection_scheduled_1 = value; }
        }

        string _other_inspection_completed_1;
        public string other_inspection_completed_1
        {
            get { return _other_inspection_completed_1; }
            set { _other_inspection_completed_1 = value; }
        }

        string _other_inspection_scheduled_2;
        public string other_inspection_scheduled_2
        {
            get { return _other_inspection_scheduled_2; }
            set { _other_inspection_scheduled_2 = value; }
        }

        string _other_inspection_completed_2;
        public string other_inspection_completed_2
        {
            get { return _other_inspection_completed_2; }
            set { _other_inspection_completed_2 = value; }
        }

        string _other_inspection_scheduled_3;
        public string other_inspection_scheduled_3
        {
            get { return _other_inspection_scheduled_3; }
            set { _other_inspection_scheduled_3 = value; }
        }

        string _other_inspection_completed_3;
        public string other_inspection_completed_3
        {
            get { return _other_inspection_completed_3; }
            set { _other_inspection_completed_3 = value; }
        }

        /// <summary>
        /// hoa documentation is tracked as received and then approved, again as two unrelated
        /// strings.
        /// </summary>
        string _hoa_documentation_received;
        public string hoa_documentation_received
        {
            get { return _hoa_documentation_received; }
            set { _hoa_documentation_received = value; }
        }

        string _hoa_documentation_approved;
        public string hoa_documentation_approved
        {
            get { return _hoa_documentation_approved; }
            set { _hoa_documentation_approved = value; }
        }

        /// <summary>
        /// Escrow company contact fields. These setters raise no change notification, unlike the
        /// escrow company address just below.
        /// </summary>
        string _escrow_company;
        public string escrow_company
        {
            get { return _escrow_company; }
            set { _escrow_company = value; }
        }

        string _escrow_company_phone;
        public string escrow_company_phone
        {
            get { return _escrow_company_phone; }
            set { _escrow_company_phone = value; }
        }

        string _escrow_company_email;
        public string escrow_company_email
        {
            get { return _escrow_company_email; }
            set { _escrow_company_email = value; }
        }

        /// <summary>
        /// Escrow officer name, phone and email are held apart from the company's own phone and
        /// email.
        /// </summary>
        string _escrow_officer_name;
        public string escrow_officer_name
        {
            get { return _escrow_officer_name; }
            set { _escrow_officer_name = value; }
        }

        string _escrow_officer_phone;
        public string escrow_officer_phone
        {
            get { return _escrow_officer_phone; }
            set { _escrow_officer_phone = value; }
        }

        string _escrow_officer_email;
        public string escrow_officer_email
        {
            get { return _escrow_officer_email; }
            set { _escrow_officer_email = value; }
        }

        /// <summary>
        /// Escrow company address; these setters do raise OnPropertyChanged, each with its own
        /// property name.
        /// </summary>
        string _escrow_company_address_street;
        public string escrow_company_address_street
        {
            get { return _escrow_company_address_street; }
            set { _escrow_company_address_street = value; OnPropertyChanged("escrow_company_address_street"); }
        }

        string _escrow_company_address_city;
        public string escrow_company_address_city
        {
            get { return _escrow_company_address_city; }
            set { _escrow_company_address_city = value; OnPropertyChanged("escrow_company_address_city"); }
        }

        string _escrow_company_address_state;
        public string escrow_company_address_state
        {
            get { return _escrow_company_address_state; }
            set { _escrow_company_address_state = value; OnPropertyChanged("escrow_company_address_state"); }
        }

        string _escrow_company_address_zip;
        public string escrow_company_address_zip
        {
            get { return _escrow_company_address_zip; }
            set { _escrow_company_address_zip = value; OnPropertyChanged("escrow_company_address_zip"); }
        }

        string _escrow_company_address_country;
        public string escrow_company_address_country
        {
            get { return _escrow_company_address_country; }
            set { _escrow_company_address_country = value; OnPropertyChanged("escrow_company_address_country"); }
        }

        /// <summary>
        /// escrow_number sits after the address block but, like the company contact fields, does
        /// not notify.
        /// </summary>
        string _escrow_number;
        public string escrow_number
        {
            get { return _escrow_number; }
            set { _escrow_number = value; }
        }

        /// <summary>
        /// The loan company block mirrors the escrow block: company contact, officer contact, then
        /// an address that notifies and a number that does not.
        /// </summary>
        string _loan_company;
        public string loan_company
        {
            get { return _loan_company; }
            set { _loan_company = value; }
        }

        string _loan_company_phone;
        public string loan_company_phone
        {
            get { return _loan_company_phone; }
            set { _loan_company_phone = value; }
        }

        string _loan_company_email;
        public string loan_company_email
        {
            get { return _loan_company_email; }
            set { _loan_company_email = value; }
        }

        string _loan_officer_name;
        public string loan_officer_name
        {
            get { return _loan_officer_name; }
            set { _loan_officer_name = value; }
        }

        string _loan_officer_phone;
        public string loan_officer_phone
        {
            get { return _loan_officer_phone; }
            set { _loan_officer_phone = value; }
        }

        string _loan_officer_email;
        public string loan_officer_email
        {
            get { return _loan_officer_email; }
            set { _loan_officer_email = value; }
        }

        /// <summary>
        /// Loan company address, the last group in this class that raises OnPropertyChanged.
        /// </summary>
        string _loan_company_address_street;
        public string loan_company_address_street
        {
            get { return _loan_company_address_street; }
            set { _loan_company_address_street = value; OnPropertyChanged("loan_company_address_street"); }
        }

        string _loan_company_address_city;
        public string loan_company_address_city
        {
            get { return _loan_company_address_city; }
            set { _loan_company_address_city = value; OnPropertyChanged("loan_company_address_city"); }
        }

        string _loan_company_address_state;
        public string loan_company_address_state
        {
            get { return _loan_company_address_state; }
            set { _loan_company_address_state = value; OnPropertyChanged("loan_company_address_state"); }
        }

        string _loan_company_address_zip;
        public string loan_company_address_zip
        {
            get { return _loan_company_address_zip; }
            set { _loan_company_address_zip = value; OnPropertyChanged("loan_company_address_zip"); }
        }

        string _loan_company_address_country;
        public string loan_company_address_country
        {
            get { return _loan_company_address_country; }
            set { _loan_company_address_country = value; OnPropertyChanged("loan_company_address_country"); }
        }

        /// <summary>
        /// loan_number and loan_type are plain strings with no set of allowed values.
        /// </summary>
        string _loan_number;
        public string loan_number
        {
            get { return _loan_number; }
            set { _loan_number = value; }
        }

        string _loan_type;
        public string loan_type
        {
            get { return _loan_type; }
            set { _loan_type = value; }
        }

        /// <summary>
        /// Agent and broker each carry a name, license, phone and email, and the license values are
        /// stored as strings.
        /// </summary>
        string _agent_name;
        public string agent_name
        {
            get { return _agent_name; }
            set { _agent_name = value; }
        }

        string _agent_license;
        public string agent_license
        {
            get { return _agent_license; }
            set { _agent_license = value; }
        }

        string _agent_phone;
        public string agent_phone
        {
            get { return _agent_phone; }
            set { _agent_phone = value; }
        }

        string _agent_email;
        public string agent_email
        {
            get { return _agent_email; }
            set { _agent_email = value; }
        }

        /// <summary>
        /// Broker block, with the same four fields as the agent block.
        /// </summary>
        string _broker_name;
        public string broker_name
        {
            get { return _broker_name; }
            set { _broker_name = value; }
        }

        string _broker_license;
        public string broker_license
        {
            get { return _broker_license; }
            set { _broker_license = value; }
        }

        string _broker_phone;
        public string broker_phone
        {
            get { return _broker_phone; }
            set { _broker_phone = value; }
        }

        string _broker_email;
        public string broker_email
        {
            get { return _broker_email; }
            set { _broker_email = value; }
        }

        /// <summary>
        /// The assistant has a name, phone and email but no license field.
        /// </summary>
        string _assistant_name;
        public string assistant_name
        {
            get { return _assistant_name; }
            set { _assistant_name = value; }
        }

        string _assistant_phone;
        public string assistant_phone
        {
            get { return _assistant_phone; }
            set { _assistant_phone = value; }
        }

        string _assistant_email;
        public string assistant_email
        {
            get { return _assistant_email; }
            set { _assistant_email = value; }
        }

        /// <summary>
        /// The tc contact has the same three fields as the assistant.
        /// </summary>
        string _tc_name;
        public string tc_name
        {
            get { return _tc_name; }
            set { _tc_name = value; }
        }

        string _tc_phone;
        public string tc_phone
        {
            get { return _tc_phone; }
            set { _tc_phone = value; }
        }

        string _tc_email;
        public string tc_email
		{
            get { return _tc_email; }
            set { _tc_email = value; }
        }
    }

    /// <summary>
    /// Purchase side of a real-estate deal; it holds no fields of its own.
    /// </summary>
    class REPurchase : REDeal
    {
        /// <summary>
        /// Sets ObjectType to "deal_re_purchase" and writes "purchase" straight into _type. REDeal
        /// does not declare _type, so the field comes from Deal or a type above it.
        /// </summary>
        public REPurchase()
        {
            ObjectType = "deal_re_purchase";
            _type = "purchase";
        }

        /// <summary>
        /// Blocks the calling thread until Model.Load finishes. A failure arrives wrapped in
        /// AggregateException, a result that is not an REPurchase throws InvalidCastException, and
        /// null comes back as null.
        /// </summary>
        public static REPurchase Load(int id)
        {
            return (REPurchase)Task.Run<Model>(async () => await Model.Load(typeof(REPurchase), id)).Result;
        }
    }

    /// <summary>
    /// Sale side of a real-estate deal, the mirror of REPurchase.
    /// </summary>
    class RESale : REDeal
    {
        /// <summary>
        /// Same pattern as REPurchase, using "deal_re_sale" and "sale". These two strings are the
        /// only difference between the two subclasses.
        /// </summary>
        public RESale()
        {
            ObjectType = "deal_re_sale";
            _type = "sale";
        }

        /// <summary>
        /// Same blocking load-and-cast as REPurchase.Load, typed to RESale, so a loaded REPurchase
        /// would fail the cast.
        /// </summary>
        public static RESale Load(int id)
        {
            return (RESale)Task.Run<Model>(async () => await Model.Load(typeof(RESale), id)).Result;
        }
    }
}
