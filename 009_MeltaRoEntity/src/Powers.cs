/*
 * Holds a flat set of on/off permission flags: one private bool field per flag, each with a public
 * read-write property over it. No method combines the flags or checks them against each other.
 * Setting one, such as ProductAdd, never changes another, such as ProductManage, so any grouping
 * or precedence must live in the code that reads them. A fresh instance from the implicit
 * parameterless constructor has every flag false, so access is granted by setting the wanted flags
 * to true. Many properties have a different name from the field behind them, so read the getter to
 * see which slot a property uses.
 */
namespace MeltaRo.Entity
{
    /// <summary>
    /// 权限类型定义类。
    /// </summary>
    public class Powers
    {
        /// <summary>
        /// Backing fields, 114 in all, one for each property below. None has an initializer and
        /// there is no explicit constructor, so each starts at the bool default of false. Several
        /// fields are named differently from the property that exposes them, and the field order
        /// does not match the property order everywhere.
        /// </summary>
        private bool _default;
        private bool _systemConfig;
        private bool _navManage;
        private bool _dataBackUp;
        private bool _template;
        private bool _cache;
        private bool _eventLog;
        /// <summary>
        /// Exposed as ProductCategory, not as a property named Catalog. The separate _catalogue
        /// field further down backs Catalogue, so the two similar names are distinct flags.
        /// </summary>
        private bool _catalog;
        private bool _brand;
        /// <summary>
        /// Exposed as PdtType. No property is named Attribute.
        /// </summary>
        private bool _attribute;
        private bool _pdtItem;
        private bool _productAdd;
        /// <summary>
        /// Exposed as ProductNoRule. The price-modify flag is the separate _priceModify field,
        /// reached through ProductPriceModify.
        /// </summary>
        private bool _priceRule;
        private bool _spec;
        private bool _promotionIcon;
        private bool _upSale;
        private bool _exportProduct;
        private bool _priceModify;
        private bool _audit;
        private bool _onSale;
        private bool _sort;
        private bool _pdtEdit;
        private bool _pdtDelete;
        private bool _pdtStatus;
        private bool _batchModify;
        private bool _viewOrder;
        private bool _orderConfirm;
        /// <summary>
        /// Reached only through OrderCollection.
        /// </summary>
        private bool _paymentConfirm;
        private bool _orderDelivery;
        private bool _orderComplete;
        private bool _orderCancel;
        private bool _orderEdit;
        private bool _orderDelete;
        private bool _orderManage;
        private bool _exportOrder;
        private bool _orderRule;
        private bool _taxRate;
        private bool _orderReview;
        /// <summary>
        /// Backs GiftApply. The field is private and only that property touches it, so renaming it
        /// changes nothing outside the class.
        /// </summary>
        private bool _giftAppliction;
        private bool _invoice;
        private bool _orderAdd;
        private bool _buyRecord;
        private bool _finance;
        private bool _storageAdd;
        private bool _storage;
        private bool _storageCheckAdd;
        private bool _storageCheck;
        private bool _role;
        private bool _manager;
        private bool _memberManage;
        private bool _memberScore;
        private bool _exportMember;
        private bool _memberAdd;
        private bool _memberModified;
        private bool _memberDelete;
        private bool _memberGroup;
        /// <summary>
        /// Backs AdvancePayment.
        /// </summary>
        private bool _paid;
        private bool _complaint;
        private bool _message;
        private bool _outStock;
        /// <summary>
        /// Declared before _pdtAsk, while the properties list PdtAsk before PdtReview. Each
        /// property still uses its own matching field.
        /// </summary>
        private bool _pdtReview;
        private bool _pdtAsk;
        private bool _service;
        /// <summary>
        /// Backs TelAsk, and _exportConsultation below backs ExportTelAsk.
        /// </summary>
        private bool _consultation;
        private bool _exportConsultation;
        /// <summary>
        /// Backs GuestReview. It is unrelated to _pdtReview and _orderReview.
        /// </summary>
        private bool _feedback;
        private bool _supplier;
        private bool _scoreCard;
        private bool _exportScoreCard;
        private bool _scoreCardAdd;
        private bool _scoreCardModify;
        private bool _scoreCardDelete;
        private bool _memberCard;
        private bool _exportMemberCard;
        private bool _memberCardAdd;
        private bool _memberCardModify;
        private bool _memberCardDelete;
        private bool _currency;
        private bool _payMode;
        private bool _shipMode;
        private bool _shipArea;
        private bool _shipPrice;
        private bool _shipFree;
        /// <summary>
        /// Backs Bulletin.
        /// </summary>
        private bool _essay;
        private bool _helpCategory;
        private bool _help;
        private bool _articleCategory;
        private bool _article;
        private bool _articleAudit;
        private bool _articleKeyword;
        private bool _promotion;
        private bool _coupons;
        private bool _binding;
        /// <summary>
        /// Backs Link.
        /// </summary>
        private bool _foreignLink;
        private bool _ad;
        private bool _gift;
        private bool _agent;
        private bool _catalogue;
        private bool _activity;
        private bool _subscription;
        private bool _video;
        private bool _email;
        private bool _pmproduct;
        private bool _couponsAdd;
        private bool _couponsModify;
        private bool _couponsDelete;
        private bool _couponsIssue;
        private bool _couponsExchange;
        private bool _poll;
        private bool _visitState;
        private bool _saleState;
        private bool _exportSaleState;
        private bool _survey;
        private bool _publication;

        /// <summary>
        /// Pass-through to _default with no side effect. As with every property here, the setter
        /// stores any value unchecked, and the getter returns the last value stored, or false if it
        /// was never set.
        /// </summary>
        public bool Default
        {
            get { return _default; }
            set { _default = value; }
        }
        public bool SystemConfig
        {
            get { return _systemConfig; }
            set { _systemConfig = value; }
        }
        public bool NavManage
        {
            get { return _navManage; }
            set { _navManage = value; }
        }
        public bool DataBackUp
        {
            get { return _dataBackUp; }
            set { _dataBackUp = value; }
        }
        public bool Template
        {
            get { return _template; }
            set { _template = value; }
        }
        public bool Cache
        {
            get { return _cache; }
            set { _cache = value; }
        }
        public bool EventLog
        {
            get { return _eventLog; }
            set { _eventLog = value; }
        }
        /// <summary>
        /// Uses _catalog. Code that binds by public property name sees ProductCategory, while
        /// Catalogue further down is a separate flag with its own field.
        /// </summary>
        public bool ProductCategory
        {
            get { return _catalog; }
            set { _catalog = value; }
        }
        public bool Brand
        {
            get { return _brand; }
            set { _brand = value; }
        }
        public bool PdtType
        {
            get { return _attribute; }
            set { _attribute = value; }
        }
        /// <summary>
        /// Backed by _pdtItem. Setting it false does not clear ProductAdd, ProductModify,
        /// ProductDelete or any other product flag, because each is stored on its own.
        /// </summary>
        public bool ProductManage
        {
            get { return _pdtItem; }
            set { _pdtItem = value; }
        }
        public bool ProductAdd
        {
            get { return _productAdd; }
            set { _productAdd = value; }
        }
        /// <summary>
        /// Reads and writes _priceRule, not _priceModify. The flag for changing prices is
        /// ProductPriceModify.
        /// </summary>
        public bool ProductNoRule
        {
            get { return _priceRule; }
            set { _priceRule = value; }
        }
        public bool Spec
        {
            get { return _spec; }
            set { _spec = value; }
        }
        public bool PmtIcon
        {
            get { return _promotionIcon; }
            set { _promotionIcon = value; }
        }
        /// <summary>
        /// Backed by _upSale.
        /// </summary>
        public bool TopSale
        {
            get { return _upSale; }
            set { _upSale = value; }
        }
        public bool ExportProduct
        {
            get { return _exportProduct; }
            set { _exportProduct = value; }
        }
        public bool ProductPriceModify
        {
            get { return _priceModify; }
            set { _priceModify = value; }
        }
        public bool ProductAudit
        {
            get { return _audit; }
            set { _audit = value; }
        }
        /// <summary>
        /// Backed by _onSale. ProductStatus below uses its own _pdtStatus field, so the two can
        /// differ.
        /// </summary>
        public bool ProductSale
        {
            get { return _onSale; }
            set { _onSale = value; }
        }
        public bool ProductSort
        {
            get { return _sort; }
            set { _sort = value; }
        }
        public bool ProductModify
        {
            get { return _pdtEdit; }
            set { _pdtEdit = value; }
        }
        public bool ProductDelete
        {
            get { return _pdtDelete; }
            set { _pdtDelete = value; }
        }
        public bool ProductStatus
        {
            get { return _pdtStatus; }
            set { _pdtStatus = value; }
        }
        public bool ProductBatchModify
        {
            get { return _batchModify; }
            set { _batchModify = value; }
        }
        /// <summary>
        /// Backed by _viewOrder. No other order property consults it, so an instance may hold
        /// OrderDelete true while OrderView is false. A rule that an action also needs view access
        /// must be enforced by the caller.
        /// </summary>
        public bool OrderView
        {
            get { return _viewOrder; }
            set { _viewOrder = value; }
        }
        public bool OrderConfirm
        {
            get { return _orderConfirm; }
            set { _orderConfirm = value; }
        }
        /// <summary>
        /// Backed by _paymentConfirm, not by a field named after collection.
        /// </summary>
        public bool OrderCollection
        {
            get { return _paymentConfirm; }
            set { _paymentConfirm = value; }
        }
        public bool OrderDelivery
        {
            get { return _orderDelivery; }
            set { _orderDelivery = value; }
        }
        public bool OrderComplete
        {
            get { return _orderComplete; }
            set { _orderComplete = value; }
        }
        public bool OrderCancel
        {
            get { return _orderCancel; }
            set { _orderCancel = value; }
        }
        /// <summary>
        /// Backed by _orderEdit, while OrderModify below uses _orderManage. Check the getter when
        /// matching stored flags to these names.
        /// </summary>
        public bool OrderPriceModify
        {
            get { return _orderEdit; }
            set { _orderEdit = value; }
        }
        public bool OrderDelete
        {
            get { return _orderDelete; }
            set { _orderDelete = value; }
        }
        public bool OrderModify
        {
            get { return _orderManage; }
            set { _orderManage = value; }
        }
        public bool ExportOrder
        {
            get { return _exportOrder; }
            set { _exportOrder = value; }
        }
        /// <summary>
        /// Backed by _orderRule.
        /// </summary>
        public bool OrderNumberRule
        {
            get { return _orderRule; }
            set { _orderRule = value; }
        }
        public bool TaxRate
        {
            get { return _taxRate; }
            set { _taxRate = value; }
        }
        public bool OrderReview
        {
            get { return _orderReview; }
            set { _orderReview = value; }
        }
        /// <summary>
        /// Backed by _giftAppliction.
        /// </summary>
        public bool GiftApply
        {
            get { return _giftAppliction; }
            set { _giftAppliction = value; }
        }
        public bool Invoice
        {
            get { return _invoice; }
            set { _invoice = value; }
        }
        public bool OrderAdd
        {
            get { return _orderAdd; }
            set { _orderAdd = value; }
        }
        public bool BuyRecord
        {
            get { return _buyRecord; }
            set { _buyRecord = value; }
        }
        /// <summary>
        /// Backed by _finance.
        /// </summary>
        public bool FinanceManage
        {
            get { return _finance; }
            set { _finance = value; }
        }
        public bool StorageAdd
        {
            get { return _storageAdd; }
            set { _storageAdd = value; }
        }
        public bool Storage
        {
            get { return _storage; }
            set { _storage = value; }
        }
        public bool StorageCheckAdd
        {
            get { return _storageCheckAdd; }
            set { _storageCheckAdd = value; }
        }
        public bool StorageCheck
        {
            get { return _storageCheck; }
            set { _storageCheck = value; }
        }
        /// <summary>
        /// Role and Manager are stored like every other flag. Nothing here prevents granting
        /// Manager without Role, or the reverse.
        /// </summary>
        public bool Role
        {
            get { return _role; }
            set { _role = value; }
        }
        public bool Manager
        {
            get { return _manager; }
            set { _manager = value; }
        }
        public bool MemberManage
        {
            get { return _memberManage; }
            set { _memberManage = value; }
        }
        public bool MemberScore
        {
            get { return _memberScore; }
            set { _memberScore = value; }
        }
        public bool ExportMember
        {
            get { return _exportMember; }
            set { _exportMember = value; }
        }
        public bool MemberAdd
        {
            get { return _memberAdd; }
            set { _memberAdd = value; }
        }
        /// <summary>
        /// Backed by _memberModified. Its companions MemberAdd and MemberDelete use fields named
        /// after themselves.
        /// </summary>
        public bool MemberModify
        {
            get { return _memberModified; }
            set { _memberModified = value; }
        }
        public bool MemberDelete
        {
            get { return _memberDelete; }
            set { _memberDelete = value; }
        }
        public bool MemberGroup
        {
            get { return _memberGroup; }
            set { _memberGroup = value; }
        }
        /// <summary>
        /// Backed by _paid.
        /// </summary>
        public bool AdvancePayment
        {
            get { return _paid; }
            set { _paid = value; }
        }
        public bool Complaint
        {
            get { return _complaint; }
            set { _complaint = value; }
        }
        public bool Message
        {
            get { return _message; }
            set { _message = value; }
        }
        /// <summary>
        /// Backed by _outStock.
        /// </summary>
        public bool OutStockReg
        {
            get { return _outStock; }
            set { _outStock = value; }
        }
        /// <summary>
        /// Listed before PdtReview, the reverse of the field order. Each still reads and writes its
        /// own field: _pdtAsk here, _pdtReview below.
        /// </summary>
        public bool PdtAsk
        {
            get { return _pdtAsk; }
            set { _pdtAsk = value; }
        }
        public bool PdtReview
        {
            get { return _pdtReview; }
            set { _pdtReview = value; }
        }
        public bool Service
        {
            get { return _service; }
            set { _service = value; }
        }
        /// <summary>
        /// Backed by _consultation. ExportTelAsk below uses _exportConsultation, so export can be
        /// granted without TelAsk itself.
        /// </summary>
        public bool TelAsk
        {
            get { return _consultation; }
            set { _consultation = value; }
        }
        public bool ExportTelAsk
        {
            get { return _exportConsultation; }
            set { _exportConsultation = value; }
        }
        /// <summary>
        /// Backed by _feedback, a flag separate from both PdtReview and OrderReview.
        /// </summary>
        public bool GuestReview
        {
            get { return _feedback; }
            set { _feedback = value; }
        }
        public bool Supplier
        {
            get { return _supplier; }
            set { _supplier = value; }
        }
        /// <summary>
        /// ScoreCard and its Export, Add, Modify and Delete variants are five separate flags.
        /// Granting ScoreCardDelete does not imply ScoreCard. The MemberCard group below follows
        /// the same five-flag pattern.
        /// </summary>
        public bool ScoreCard
        {
            get { return _scoreCard; }
            set { _scoreCard = value; }
        }
        public bool ExportScoreCard
        {
            get { return _exportScoreCard; }
            set { _exportScoreCard = value; }
        }
        public bool ScoreCardAdd
        {
            get { return _scoreCardAdd; }
            set { _scoreCardAdd = value; }
        }
        public bool ScoreCardModify
        {
            get { return _scoreCardModify; }
            set { _scoreCardModify = value; }
        }
        public bool ScoreCardDelete
        {
            get { return _scoreCardDelete; }
            set { _scoreCardDelete = value; }
        }
        /// <summary>
        /// Backed by _memberCard and independent of MemberManage and the other member flags above.
        /// </summary>
        public bool MemberCard
        {
            get { return _memberCard; }
            set { _memberCard = value; }
        }
        public bool ExportMemberCard
        {
            get { return _exportMemberCard; }
            set { _exportMemberCard = value; }
        }
        public bool MemberCardAdd
        {
            get { return _memberCardAdd; }
            set { _memberCardAdd = value; }
        }
        public bool MemberCardModify
        {
            get { return _memberCardModify; }
            set { _memberCardModify = value; }
        }
        public bool MemberCardDelete
        {
            get { return _memberCardDelete; }
            set { _memberCardDelete = value; }
        }
        public bool Currency
        {
            get { return _currency; }
            set { _currency = value; }
        }
        /// <summary>
        /// Backed by _payMode. Shipping below uses _shipMode in the same way.
        /// </summary>
        public bool Payment
        {
            get { return _payMode; }
            set { _payMode = value; }
        }
        public bool Shipping
        {
            get { return _shipMode; }
            set { _shipMode = value; }
        }
        /// <summary>
        /// ShippingArea, ShippingPrice and ShippingFree each have their own field. None of them
        /// depends on Shipping.
        /// </summary>
        public bool ShippingArea
        {
            get { return _shipArea; }
            set { _shipArea = value; }
        }
        public bool ShippingPrice
        {
            get { return _shipPrice; }
            set { _shipPrice = value; }
        }
        public bool ShippingFree
        {
            get { return _shipFree; }
            set { _shipFree = value; }
        }
        /// <summary>
        /// Backed by _essay.
        /// </summary>
        public bool Bulletin
        {
            get { return _essay; }
            set { _essay = value; }
        }
        public bool HelpCategory
        {
            get { return _helpCategory; }
            set { _helpCategory = value; }
        }
        public bool Help
        {
            get { return _help; }
            set { _help = value; }
        }
        public bool ArticleCategory
        {
            get { return _articleCategory; }
            set { _articleCategory = value; }
        }
        public bool Article
        {
            get { return _article; }
            set { _article = value; }
        }
        public bool ArticleAudit
        {
            get { return _articleAudit; }
            set { _articleAudit = value; }
        }
        public bool ArticleKeyword
        {
            get { return _articleKeyword; }
            set { _articleKeyword = value; }
        }
        public bool Promotion
        {
            get { return _promotion; }
            set { _promotion = value; }
        }
        public bool Coupons
        {
            get { return _coupons; }
            set { _coupons = value; }
        }
        public bool Binding
        {
            get { return _binding; }
            set { _binding = value; }
        }
        /// <summary>
        /// Backed by _foreignLink.
        /// </summary>
        public bool Link
        {
            get { return _foreignLink; }
            set { _foreignLink = value; }
        }
        /// <summary>
        /// Backed by _ad.
        /// </summary>
        public bool AD
        {
            get { return _ad; }
            set { _ad = value; }
        }
        public bool Gift
        {
            get { return _gift; }
            set { _gift = value; }
        }
        public bool Agent
        {
            get { return _agent; }
            set { _agent = value; }
        }
        /// <summary>
        /// Backed by _catalogue and distinct from ProductCategory, which uses _catalog.
        /// </summary>
        public bool Catalogue
        {
            get { return _catalogue; }
            set { _catalogue = value; }
        }
        public bool Activity
        {
            get { return _activity; }
            set { _activity = value; }
        }
        public bool Subscription
        {
            get { return _subscription; }
            set { _subscription = value; }
        }
        public bool Video
        {
            get { return _video; }
            set { _video = value; }
        }
        public bool Email
        {
            get { return _email; }
            set { _email = value; }
        }
        /// <summary>
        /// Backed by _pmproduct.
        /// </summary>
        public bool PMProduct
        {
            get { return _pmproduct; }
            set { _pmproduct = value; }
        }
        /// <summary>
        /// Coupons, CouponsAdd, CouponsModify, CouponsDelete, CouponsIssue and CouponsExchange are
        /// six independent flags, with Coupons declared well above the rest. No setter here
        /// cascades from one to another.
        /// </summary>
        public bool CouponsAdd
        {
            get { return _couponsAdd; }
            set { _couponsAdd = value; }
        }
        public bool CouponsModify
        {
            get { return _couponsModify; }
            set { _couponsModify = value; }
        }
        public bool CouponsDelete
        {
            get { return _couponsDelete; }
            set { _couponsDelete = value; }
        }
        public bool CouponsIssue
        {
            get { return _couponsIssue; }
            set { _couponsIssue = value; }
        }
        public bool CouponsExchange
        {
            get { return _couponsExchange; }
            set { _couponsExchange = value; }
        }
        public bool Poll
        {
            get { return _poll; }
            set { _poll = value; }
        }
        public bool VisitState
        {
            get { return _visitState; }
            set { _visitState = value; }
        }
        /// <summary>
        /// SaleState and ExportSaleState are separate flags, so export can be set true while
        /// SaleState stays false.
        /// </summary>
        public bool SaleState
        {
            get { return _saleState; }
            set { _saleState = value; }
        }
        public bool ExportSaleState
        {
            get { return _exportSaleState; }
            set { _exportSaleState = value; }
        }
        public bool Survey
        {
            get { return _survey; }
            set { _survey = value; }
        }
        /// <summary>
        /// Last flag in the class. A new flag follows the same pattern of a private bool field plus
        /// a get/set property, and it starts false on every instance until set.
        /// </summary>
        public bool Publication
        {
            get { return _publication; }
            set { _publication = value; }
        }
    }
}
