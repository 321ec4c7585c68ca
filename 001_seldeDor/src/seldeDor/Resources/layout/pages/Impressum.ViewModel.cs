/*
 * Holds the fixed German legal-notice text for the Impressum page. It covers contact and register
 * details, a short liability note, a privacy statement and a four-part disclaimer. All of it lives
 * in one nested view-model class whose properties are get-only and set by initializers, so each
 * value is fixed as soon as an instance exists and nothing here changes it afterwards. The class
 * is private and nested in the partial Impressum page, so only that page's code can create it, and
 * no call order is needed beyond constructing it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace seldeDor.Resources.layout.pages
{
    public partial class Impressum : ContentPage
    {
        /// <summary>
        /// Derives from utils.NotifyPropertyChanged, but no property in this class has a setter, so
        /// none of these values can change after construction.
        /// </summary>
        private class ImpressumViewModel : utils.NotifyPropertyChanged
        {
            /// <summary>
            /// Description is plain prose with no label prefix, unlike the contact and register
            /// lines below, which carry their own labels.
            /// </summary>
            public string Description { get; } = "Wir entwickeln individuelle Softwarelösungen, APPs, Intra- und Internet-Portalsysteme für Unternehmen, Verbände, Vereine und Organisationen.";
            /// <summary>
            /// Company, OwnerShort, Street and Country together form the postal block, in that
            /// order.
            /// </summary>
            public string Company { get; } = "Muster Softwareentwicklung";
            public string OwnerShort { get; } = "Inh. Max Mustermann";
            public string Street { get; } = "Musterstraße 1";
            /// <summary>
            /// Despite its name, Country holds the postal code and town line, not a country name.
            /// </summary>
            public string Country { get; } = "12345 Musterstadt";
            /// <summary>
            /// The label ("Tel:", "Fax:", "E-Mail:") is part of each value, so a view should show
            /// these strings as they are rather than add its own caption. Phone and Fax use an en
            /// dash before their last digits, not an ASCII hyphen, so text matching on "-" will not
            /// find it.
            /// </summary>
            public string Phone { get; } = "Tel: +49(0)000000000–0";
            public string Fax { get; } = "Fax: +49(0)000000000–29";
            public string Email { get; } = "E-Mail: info@muster-software.example";
            /// <summary>
            /// Owner gives the same holder as OwnerShort, but in long form with the "Inhaber:"
            /// label.
            /// </summary>
            public string Owner { get; } = "Inhaber: Max Mustermann";
            /// <summary>
            /// TradeRegister, TradeRegisterID, SalesTaxID and CompanySeat form the register block,
            /// and each again carries its own label text.
            /// </summary>
            public string TradeRegister { get; } = "Handelsregister: Amtsgericht Musterstadt";
            public string TradeRegisterID { get; } = "Handelsregister ID: HRA 00000";
            public string SalesTaxID { get; } = "Umsatzsteuer-ID: DE000000000";
            public string CompanySeat { get; } = "Sitz der Gesellschaft ist Musterstadt.";
            /// <summary>
            /// Guideline is a single-paragraph note on external links, kept apart from the longer
            /// numbered disclaimer further down.
            /// </summary>
            public string Guideline { get; } = "Haftungshinweis: Trotz sorgfältiger inhaltlicher Kontrolle übernehmen wir keine Haftung für die Inhalte externer Links. Für den Inhalt der verlinkten Seiten sind ausschließlich deren Betreiber verantwortlich.";
            /// <summary>
            /// PrivacyTitle heads Privacy1 through Privacy5. The numeric suffix gives the paragraph
            /// order, and each paragraph is a separate string, so a view must join or stack them
            /// itself.
            /// </summary>
            public string PrivacyTitle { get; } = "Muster Softwareentwicklung Erklärung zum Datenschutz (Privacy Policy)";
            public string Privacy1 { get; } = "Wir weisen darauf hin, dass an allen Stellen unserer Internetseite die Privatsphäre von Personen geschützt wird. Persönliche Daten von unserern Besuchern werden strikt vertraulich behandelt.";
            public string Privacy2 { get; } = "An verschiedenen Stellen wird die Eingabe persönlicher Daten von unseren Besucher erfordert. Dies tritt insbesondere bei Newsletter-Abonnements oder Servicebereichen auf. Gemäß § 4 TDDSG ist das Abonnement des Newsletters auch ohne Angabe des Namens/Pseudonyms und somit anonym möglich. Diese Informationen werden lediglich zur Authentifizierung oder zur Kontaktaufnahme benötigt.";
            public string Privacy3 { get; } = "Persönliche Daten unserer Besucher werden weder an Dritte weitergegeben, noch zur Erstellung von Persönlichkeitsprofilen verwendet. Diese Daten werden lediglich für den vom Kunden gewünschten Zweck verwendet.";
            public string Privacy4 { get; } = "Allgemeine Informationen, wie Aufruf unserer Webseiten, Uhrzeit, Datum werden vom Server automatisch protokolliert. Diese Daten werden zur Auswertung der insgesamten Zugriffe auf unseren Seiten benötigt. Dies betrifft Statistiken, wie Summe der Besucher, Summe der Seitenaufrufe.";
            public string Privacy5 { get; } = "Die Verwendung von Cookies dient der Sicherheit des Kunden. In den Cookies werden keine persönlichen Daten gespeichert. Cookies dienen dem reibungslosen Ablauf unserer Servicebereiche.";
            /// <summary>
            /// Disclaimer is only the section heading. DisclaimerTitleN pairs with DisclaimerN for
            /// N from 1 to 4, and each title already starts with its number, so a list view does
            /// not need to add numbering.
            /// </summary>
            public string Disclaimer { get; } = "Haftungsausschluss";
            /// <summary>
            /// These are verbatim strings; for this text they give the same value as regular
            /// literals, apart from how quotes are written.
            /// </summary>
            public string DisclaimerTitle1 { get; } = @"1. Inhalt des Onlineangebotes";
            public string Disclaimer1 { get; } = @"Der Autor übernimmt keinerlei Gewähr für die Aktualität, Korrektheit, Vollständigkeit oder Qualität der bereitgestellten Informationen. Haftungsansprüche gegen den Autor, welche sich auf Schäden materieller oder ideeller Art beziehen, die durch die Nutzung oder Nichtnutzung der dargebotenen Informationen bzw. durch die Nutzung fehlerhafter und unvollständiger Informationen verursacht wurden sind grundsätzlich ausgeschlossen, sofern seitens des Autors kein nachweislich vorsätzliches oder grob fahrlässiges Verschulden vorliegt. Alle Angebote sind freibleibend und unverbindlich. Der Autor behält es sich ausdrücklich vor, Teile der Seiten oder das gesamte Angebot ohne gesonderte Ankündigung zu verändern, zu ergänzen, zu löschen oder die Veröffentlichung zeitweise oder endgültig einzustellen.";
            public string DisclaimerTitle2 { get; } = @"2. Verweise und Links";
            /// <summary>
            /// Inside a verbatim string a doubled quote yields one quote character, so ""Links""
            /// becomes "Links" with plain quotes in the value.
            /// </summary>
            public string Disclaimer2 { get; } = @"Bei direkten oder indirekten Verweisen auf fremde Internetseiten (""Links""), die außerhalb des Verantwortungsbereiches des Autors liegen, würde eine Haftungsverpflichtung ausschließlich in dem Fall in Kraft treten, in dem der Autor von den Inhalten Kenntnis hat und es ihm technisch möglich und zumutbar wäre, die Nutzung im Falle rechtswidriger Inhalte zu verhindern. Der Autor erklärt daher ausdrücklich, dass zum Zeitpunkt der Linksetzung die entsprechenden verlinkten Seiten frei von illegalen Inhalten waren. Der Autor hat keinerlei Einfluss auf die aktuelle und zukünftige Gestaltung und auf die Inhalte der gelinkten/verknüpften Seiten. Deshalb distanziert er sich hiermit ausdrücklich von allen Inhalten aller gelinkten /verknüpften Seiten, die nach der Linksetzung verändert wurden. Diese Feststellung gilt für alle innerhalb des eigenen Internetangebotes gesetzten Links und Verweise sowie für Fremdeinträge in vom Autor eingerichteten Gästebüchern, Diskussionsforen und Mailinglisten. Für illegale, fehlerhafte oder unvollständige Inhalte und insbesondere für Schäden, die aus der Nutzung oder Nichtnutzung solcherart dargebotener Informationen entstehen, haftet allein der Anbieter der Seite, auf welche verwiesen wurde, nicht derjenige, der über Links auf die jeweilige Veröffentlichung lediglich verweist.";
            public string DisclaimerTitle3 { get; } = @"3. Urheber- und Kennzeichenrecht";
            public string Disclaimer3 { get; } = @"Der Autor ist bestrebt, in allen Publikationen die Urheberrechte der verwendeten Grafiken, Tondokumente, Videosequenzen und Texte zu beachten, von ihm selbst erstellte Grafiken, Tondokumente, Videosequenzen und Texte zu nutzen oder auf lizenzfreie Grafiken, Tondokumente, Videosequenzen und Texte zurückzugreifen. Alle innerhalb des Internetangebotes genannten und ggf. durch Dritte geschützten Marken- und Warenzeichen unterliegen uneingeschränkt den Bestimmungen des jeweils gültigen Kennzeichenrechts und den Besitzrechten der jeweiligen eingetragenen Eigentümer. Allein aufgrund der bloßen Nennung ist nicht der Schluß zu ziehen, dass Markenzeichen nicht durch Rechte Dritter geschützt sind! Das Copyright für veröffentlichte, vom Autor selbst erstellte Objekte bleibt allein beim Autor der Seiten. Eine Vervielfältigung oder Verwendung solcher Grafiken, Tondokumente, Videosequenzen und Texte in anderen elektronischen oder gedruckten Publikationen ist ohne ausdrückliche Zustimmung des Autors nicht gestattet.";
            public string DisclaimerTitle4 { get; } = @"4. Rechtswirksamkeit dieses Haftungsausschlusses";
            /// <summary>
            /// The space before the closing quote is part of the value and is kept when the text is
            /// shown or compared.
            /// </summary>
            public string Disclaimer4 { get; } = @"Dieser Haftungsausschluss ist als Teil des Internetangebotes zu betrachten, von dem aus auf diese Seite verwiesen wurde. Sofern Teile oder einzelne Formulierungen dieses Textes der geltenden Rechtslage nicht, nicht mehr oder nicht vollständig entsprechen sollten, bleiben die übrigen Teile des Dokumentes in ihrem Inhalt und ihrer Gültigkeit davon unberührt. ";


        }
    }
}
