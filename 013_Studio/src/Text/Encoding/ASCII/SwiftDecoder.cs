/*
 * Declares the managed side of a native decoding engine: symbology flags, option values, property
 * identifiers, callback types, result structs and P/Invoke entry points. Create takes no arguments
 * and returns an int, and every other entry point except GetLastError takes an int Handle.
 * Properties are addressed by the PROP_ identifiers through the overloaded Get and Set methods.
 * Each of those overloads binds to the same native function, SD_Get or SD_Set, and differs only in
 * how the value is marshalled: by value, as a pointer, as a byte buffer, as a struct or as a
 * function pointer.
 */
using System.Runtime.InteropServices;


namespace Studio.Text.Encoding.ASCII
{
    public class SwiftDecoder
    {
        /// <summary>
        /// Holds the same file name as the DllImport attributes below, but they use the literal
        /// rather than this constant, so changing it alone does not change which library is loaded.
        /// </summary>
        public const string LIBRARY_NAME = "SD2.dll";

        //Symbology constants
        public const uint CONST_CORE = 0x00000001;
        /// <summary>
        /// Each symbology flag here is a single distinct bit, so several combine with bitwise OR
        /// into one uint mask, for example CONST_UPC | CONST_QR = 0x00000004 | 0x00004000 =
        /// 0x00004004.
        /// </summary>
        public const uint CONST_AGC = 0x00000002;
        public const uint CONST_UPC = 0x00000004;
        public const uint CONST_AP = 0x00000008;
        public const uint CONST_C128 = 0x00000010;
        public const uint CONST_C39 = 0x00000020;
        public const uint CONST_CB = 0x00000040;
        public const uint CONST_PL = 0x00000080;
        public const uint CONST_DM = 0x00000100;
        public const uint CONST_I25 = 0x00000200;
        public const uint CONST_MANOP = 0x00000400;
        public const uint CONST_MC = 0x00000800;
        public const uint CONST_PDF = 0x00001000;
        public const uint CONST_PN = 0x00002000;
        public const uint CONST_QR = 0x00004000;
        public const uint CONST_RSS = 0x00008000;
        public const uint CONST_UNOP = 0x00010000;
        public const uint CONST_JP = 0x00020000;
        public const uint CONST_C93 = 0x00040000;
        public const uint CONST_AZ = 0x00080000;
        public const uint CONST_PD = 0x00100000;
        public const uint CONST_RM = 0x00200000;
        public const uint CONST_S25 = 0x00400000;
        public const uint CONST_MSIP = 0x00800000;
        public const uint CONST_DP = 0x02000000;
        public const uint CONST_PHARMA = 0x04000000;
        public const uint CONST_UPU = 0x08000000;
        public const uint CONST_C11 = 0x10000000;
        /// <summary>
        /// The top bit makes this value 0x80000000, above int.MaxValue, which is why the flag
        /// constants are uint.
        /// </summary>
        public const uint CONST_USPS4CB = 0x80000000;

        //Sub-symbologies for Verifier (above 0x80000000 and including 0x80000000)
        public const uint CONST_M25 = 0x00000001;
        /// <summary>
        /// These sub-symbology values reuse the low bits of the main flags, for example CONST_M25
        /// and CONST_CORE are both 1, so a mask holding both kinds cannot tell them apart; their
        /// meaning comes from where they are used.
        /// </summary>
        public const uint CONST_TP = 0x00000002;
        public const uint CONST_NEC25 = 0x00000004;
        public const uint CONST_TRIOPTIC = 0x00000008;
        public const uint CONST_OCR = 0x00000010;
        public const uint CONST_VER1D = 0x00000020;
        public const uint CONST_HK25 = 0x00000040;
        public const uint CONST_VERPN = 0x00000080;
        public const uint CONST_VERPDF = 0x00000200;
        public const uint CONST_INFOMAIL = 0x00001000;
        public const uint CONST_VERDM = 0x00002000;
        public const uint CONST_KP = 0x00004000;

        //Sub-symbologies for RSS
        public const uint CONST_RSS_EXP = 0x00008001;
        /// <summary>
        /// Each RSS sub-symbology keeps the CONST_RSS bit 0x00008000 and adds one low bit, for
        /// example CONST_RSS_14 = 0x00008000 | 0x8 = 0x00008008, so ANDing any of the five with
        /// CONST_RSS gives a non-zero result.
        /// </summary>
        public const uint CONST_RSS_EXP_ST = 0x00008002;
        public const uint CONST_RSS_14_LIM = 0x00008004;
        public const uint CONST_RSS_14 = 0x00008008;
        public const uint CONST_RSS_14_ST = 0x00008010;

        //Sub-symbologies for PDF417
        public const uint CONST_BF = 0x00000001;

        //Sub-symbologies for AP
        public const uint CONST_KIX = 0x00200001;
        /// <summary>
        /// CONST_KIX just above is CONST_RM (0x00200000) with bit 0 added, and this value equals
        /// CONST_AP (0x00000008).
        /// </summary>
        public const uint CONST_UNDECODABLE_POSTAL = 0x00000008;

        //Sub-symbologies added in revision 1.09
        public const uint CONST_S25_2SS = 0x00400000;
        /// <summary>
        /// CONST_S25_2SS just above has exactly the value of CONST_S25, and this one is that value
        /// plus 1, so the two S25 variants differ only in bit 0.
        /// </summary>
        public const uint CONST_S25_3SS = 0x00400001;

        //Mode (-ies) for stacked 1d barcodes
        public const uint CONST_CODABLOCK_A = 33;
        /// <summary>
        /// Unlike the one-bit symbology flags, each of these has two bits set (33 = 0x21, 17 =
        /// 0x11).
        /// </summary>
        public const uint CONST_CODABLOCK_F = 17;

        //Symbology groups
        public const uint CONST_SYMBOLOGIES_GROUP = 2632907772u;
        public const uint CONST_SYMBOLOGIES_GROUP_EX = 20575u;
        public const uint CONST_LINEAR_SYMBOLOGIES_GROUP = 348426868u;
        public const uint CONST_LINEAR_SYMBOLOGIES_GROUP_EX = 16463u;
        public const uint CONST_POSTAL_SYMBOLOGIES_GROUP = 2283937928u;
        public const uint CONST_POSTAL_SYMBOLOGIES_GROUP_EX = 4096u;

        //Degrade effect values
        public const int CONST_NOT_LINKED = 0;
        /// <summary>
        /// These are decimal codes, not separate bits: 11 and 12 already share the bit 0x8, so
        /// OR-ing two of them would give an ambiguous value.
        /// </summary>
        public const int CONST_LINKED_C128 = 11;
        public const int CONST_LINKED_RSS = 12;
        public const int CONST_LINKED_CC_A = 21;
        public const int CONST_LINKED_CC_B = 22;
        public const int CONST_LINKED_CC_C = 23;

        //Booleans
        public const int CONST_FALSE = 0;
        /// <summary>
        /// CONST_TRUE and CONST_FALSE equal CONST_ENABLED and CONST_DISABLED (1 and 0), and all of
        /// them go through the int overload of Set.
        /// </summary>
        public const int CONST_TRUE = 1;

        //Property values that are enums.
        //Used for setting the value of the property.
        //Enums will be recorded as integer (4 byte values).
        public const int CONST_DISABLED = 0;
        public const int CONST_ENABLED = 1;
        public const int CONST_STRIPPED = 2;
        /// <summary>
        /// Shares the value 2 with CONST_STRIPPED and CONST_PROGRESS_PAUSE, so the property it is
        /// passed with decides which meaning applies.
        /// </summary>
        public const int CONST_INVERSE_ENABLED = 2;
        public const int CONST_DM_AXIS_ALIGNED = 0;
        public const int CONST_DM_OMNIDIRECTIONAL = 1;
        public const int CONST_ACQ_INCOMPLETE = 0;
        public const int CONST_ACQ_COMPLETE = 1;
        public const int CONST_PROGRESS_CONTINUE = 0;
        public const int CONST_PROGRESS_CANCEL = 1;
        public const int CONST_PROGRESS_PAUSE = 2;
        public const int CONST_STATUS_NO_COMPOSITE = 1;
        public const int CONST_STATUS_COARSE_FIND_COMPLETE = 2;
        public const int CONST_ECI = 1;
        public const int CONST_BCI = 2;

        //Bit-mapping for PROP_VER_LINEAR_GRADE
        public const uint CONST_VER_LINEAR_DECODE = 0x00000001;
        public const uint CONST_VER_LINEAR_SC = 0x00000002;
        public const uint CONST_VER_LINEAR_RMIN = 0x00000004;
        public const uint CONST_VER_LINEAR_ECMIN = 0x00000008;
        public const uint CONST_VER_LINEAR_MOD = 0x00000010;
        public const uint CONST_VER_LINEAR_DEFECTS = 0x00000020;
        public const uint CONST_VER_LINEAR_DECODABILITY = 0x00000040;
        /// <summary>
        /// Sets all seven grading bits: 0x01 | 0x02 | 0x04 | 0x08 | 0x10 | 0x20 | 0x40 = 0x7F, or
        /// 127.
        /// </summary>
        public const uint CONST_VER_LINEAR_ISO = CONST_VER_LINEAR_DECODE | CONST_VER_LINEAR_SC | CONST_VER_LINEAR_RMIN | CONST_VER_LINEAR_ECMIN | CONST_VER_LINEAR_MOD | CONST_VER_LINEAR_DEFECTS | CONST_VER_LINEAR_DECODABILITY;
        /// <summary>
        /// Sets only the decode and decodability bits: 0x01 | 0x40 = 0x41, or 65.
        /// </summary>
        public const uint CONST_VER_LINEAR_HANDHELD = CONST_VER_LINEAR_DECODE | CONST_VER_LINEAR_DECODABILITY;

        //Properties - AGC
        public const uint PROP_AGC_EXPOSURE_QUALITY = 1073750017u;
        /// <summary>
        /// Property identifiers are written in decimal and passed one per call as the Property
        /// argument of Get or Set; within a group, consecutive members mostly differ by one.
        /// </summary>
        public const uint PROP_AGC_NEXT_GAIN = 1073750018u;
        public const uint PROP_AGC_SAMPLING_OPTIONS = 1073750019u;
        //Properties - Callback
        public const uint PROP_CALLBACK_RESULT = 1073754113u;
        public const uint PROP_CALLBACK_PROGRESS = 1073754114u;
        public const uint PROP_CALLBACK_TIMER = 1073754115u;
        public const uint PROP_CALLBACK_STATUS = 1073754116u;
        //Properties - Image
        public const uint PROP_IMAGE_HEIGHT = 1073758209u;
        public const uint PROP_IMAGE_LINE_DELTA = 1073758210u;
        public const uint PROP_IMAGE_MIRRORED = 1073758211u;
        public const uint PROP_IMAGE_POINTER = 1073758212u;
        public const uint PROP_IMAGE_RATIO_X = 1073758215u;
        public const uint PROP_IMAGE_RATIO_Y = 1073758216u;
        public const uint PROP_IMAGE_TYP_DENSITY = 1073758214u;
        public const uint PROP_IMAGE_WIDTH = 1073758213u;
        //Properties - Misc.
        public const uint PROP_MISC_TAG = 1073762305u;
        public const uint PROP_MISC_MIN_1D_HEIGHT = 1073762306u;
        public const uint PROP_MISC_OP_MODE = 1073762307u;
        public const uint PROP_MISC_ISSUE_IDENTICAL_SYMBOLS = 1073762308u;
        public const uint PROP_MISC_LOW_ASPECT_RATIO = 1073762309u;
        public const uint PROP_MISC_LOW_CONTRAST_IMPROVEMENTS = 1073762310u;
        public const uint PROP_MISC_MAX_1D_LENGTH = 1073762311u;
        public const uint PROP_MISC_UNDECODABLE_SYMBOLS = 1073762312u;
        /// <summary>
        /// Same identifier as PROP_MISC_UNDECODABLE_SYMBOLS, so both names address one property.
        /// </summary>
        public const uint PROP_MISC_UNDECODABLE_SYMBOL = 1073762312u;
        public const uint PROP_MISC_MISENCODED_SYMBOLS = 1073762313u;
        public const uint PROP_MISC_SUBREGION_PROCESSING = 1073762320u;
        public const uint PROP_MISC_IMPROVEMENTS = 1073762321u;
        public const uint PROP_MISC_DYNAMIC_PROCESSING = 1073762322u;
        public const uint PROP_MISC_BLACK_LEVEL = 1073762323u;
        public const uint PROP_MISC_UNDECODABLE_SYMBOLS_EX = 1073762324u;
        public const uint PROP_MISC_ECI_HANDLING = 1073762328u;
        public const uint PROP_MISC_ISSUE_IDENTICAL_SPACING = 1073762329u;
        public const uint PROP_MISC_DECODE_LATENCY = 1073762337u;
        public const uint PROP_MISC_DYNAMIC_PROCESSING_REGIONS = 1073762338u;
        //Properties - Progress
        public const uint PROP_PROGRESS_CANCEL = 1073766401u;
        //Properties - Result
        public const uint PROP_RESULT_BOUNDS = 1879076865u;
        public const uint PROP_RESULT_CENTER = 1879076866u;
        public const uint PROP_RESULT_SYMBOLOGY = 1073770499u;
        public const uint PROP_RESULT_LENGTH = 1073770500u;
        public const uint PROP_RESULT_LINKAGE = 1073770501u;
        public const uint PROP_RESULT_MODIFIER = 1073770502u;
        public const uint PROP_RESULT_STRING = 2147512327u;
        public const uint PROP_RESULT_QRPOSITION = 1073770504u;
        public const uint PROP_RESULT_QRTOTAL = 1073770505u;
        public const uint PROP_RESULT_QRPARITY = 1073770512u;
        public const uint PROP_RESULT_QUALITY = 1073770513u;
        public const uint PROP_RESULT_QUALITY2 = 1073770514u;
        public const uint PROP_RESULT_POSTAL_BARS_ANALYZED = 1073770515u;
        /// <summary>
        /// Same identifier as PROP_RESULT_POSTAL_BARS_ANALYZED just above; the two spellings are
        /// interchangeable.
        /// </summary>
        public const uint PROP_RESULT_POSTAL_BARS_ANALYSED = 1073770515u;
        public const uint PROP_RESULT_SYMBOLOGY_EX = 1073770516u;
        public const uint PROP_RESULT_CODABLOCK_CONFLICT = 1073770517u;
        public const uint PROP_RESULT_VERIFICATION_STRING = 2147512342u;
        public const uint PROP_RESULT_VERIFICATION_LENGTH = 1073770519u;
        public const uint PROP_RESULT_VERIFICATION_GRADE = 1073770520u;
        public const uint PROP_RESULT_MODIFIER_EX = 1073770521u;
        public const uint PROP_RESULT_2D_MODULESX = 1073770528u;
        public const uint PROP_RESULT_2D_MODULESY = 1073770529u;
        public const uint PROP_RESULT_FRAME_ID = 1073770530u;
        /// <summary>
        /// From here the identifiers are not in numeric order (this one is larger than
        /// PROP_CB_ENABLED that follows it), so a new identifier has to be checked against the
        /// whole list for collisions, not just its neighbours.
        /// </summary>
        public const uint PROP_AZ_ENABLED = 1073811969u;
        public const uint PROP_CB_ENABLED = 1073807617u;
        public const uint PROP_CB_CHECKSUM = 1073807618u;
        public const uint PROP_CB_SHORT_MARGIN = 1073807619u;
        public const uint PROP_CB_IMPROVE_BOUNDS = 1073807620u;
        public const uint PROP_C128_ENABLED = 1073807873u;
        public const uint PROP_C128_SHORT_MARGIN = 1073807874u;
        public const uint PROP_CODABLOCK_F_ENABLED = 1073807877u;
        public const uint PROP_C128_SUPPRESS_CB_CONFLICT = 1073807878u;
        public const uint PROP_C128_PARTIAL = 1073807879u;
        public const uint PROP_C128_IMPROVE_BOUNDS = 1073807880u;
        public const uint PROP_C39_ENABLED = 1073808129u;
        public const uint PROP_C39_CHECKSUM = 1073808130u;
        public const uint PROP_C39_FULL_ASCII = 1073808131u;
        public const uint PROP_C39_SHORT_MARGIN = 1073808132u;
        public const uint PROP_CODABLOCK_A_ENABLED = 1073808133u;
        public const uint PROP_C39_SUPPRESS_CB_CONFLICT = 1073808134u;
        public const uint PROP_TRIOPTIC_ENABLED = 1073808135u;
        public const uint PROP_TRIOPTIC_SHORT_MARGIN = 1073808136u;
        public const uint PROP_C39_PARTIAL = 1073808137u;
        public const uint PROP_C39_IMPROVE_BOUNDS = 1073808144u;
        public const uint PROP_DM_ENABLED = 1073808385u;
        public const uint PROP_DM_RECT = 1073808386u;
        public const uint PROP_DM_MAX_MODULE_COUNT = 1073808387u;
        public const uint PROP_DM_MAX_MODULE_SIZE = 1073808388u;
        public const uint PROP_DM_MIN_MODULE_COUNT = 1073808389u;
        public const uint PROP_DM_MIN_MODULE_SIZE = 1073808390u;
        public const uint PROP_DM_ORIENTATIONS = 1073808391u;
        public const uint PROP_DM_SUBREGION_LEFT = 1073808392u;
        public const uint PROP_DM_SUBREGION_TOP = 1073808393u;
        public const uint PROP_DM_SUBREGION_WIDTH = 1073808400u;
        public const uint PROP_DM_SUBREGION_HEIGHT = 1073808401u;
        public const uint PROP_DM_NON_SQUARE_MODULES = 1073808402u;
        public const uint PROP_DM_SHIFTED_TILES = 1073808403u;
        public const uint PROP_DM_LOW_CONTRAST = 1073808404u;
        public const uint PROP_DM_BINARY_IMPROVEMENTS = 1073808405u;
        public const uint PROP_DM_SYMBOL_SIZE = 1073808406u;
        public const uint PROP_I25_ENABLED = 1073808641u;
        public const uint PROP_I25_CHECKSUM = 1073808642u;
        public const uint PROP_I25_LENGTHS = 1073808643u;
        public const uint PROP_I25_SHORT_MARGIN = 1073808644u;
        public const uint PROP_I25_PARTIAL = 1073808645u;
        public const uint PROP_I25_IMPROVE_BOUNDS = 1073808646u;
        public const uint PROP_LINEAR_SUBREGION_LEFT = 1073815553u;
        public const uint PROP_LINEAR_SUBREGION_TOP = 1073815554u;
        public const uint PROP_LINEAR_SUBREGION_WIDTH = 1073815555u;
        public const uint PROP_LINEAR_SUBREGION_HEIGHT = 1073815556u;
        public const uint PROP_MC_ENABLED = 1073808897u;
        public const uint PROP_PDF_ENABLED = 1073809153u;
        public const uint PROP_MICROPDF_ENABLED = 1073809154u;
        public const uint PROP_MICROPDF_IMPROVE_BOUNDS = 1073809156u;
        public const uint PROP_POSTAL_ENABLED = 1073809409u;
        public const uint PROP_POSTAL_MIN_BAR_COUNT = 1073809410u;
        public const uint PROP_POSTAL_ORIENTATIONS = 1073809411u;
        public const uint PROP_POSTAL_MAX_BAR_COUNT = 1073809412u;
        public const uint PROP_POSTAL_UNDECODABLE_LEFT = 1073809413u;
        public const uint PROP_POSTAL_UNDECODABLE_TOP = 1073809414u;
        public const uint PROP_POSTAL_UNDECODABLE_WIDTH = 1073809415u;
        public const uint PROP_POSTAL_UNDECODABLE_HEIGHT = 1073809416u;
        public const uint PROP_POSTAL_SUBREGION_LEFT = 1073809417u;
        public const uint PROP_POSTAL_SUBREGION_TOP = 1073809424u;
        public const uint PROP_POSTAL_SUBREGION_WIDTH = 1073809425u;
        public const uint PROP_POSTAL_SUBREGION_HEIGHT = 1073809426u;
        public const uint PROP_POSTAL_AP_ZERO_FCC = 1073809427u;
        public const uint PROP_QR_ENABLED = 1073809665u;
        public const uint PROP_QR_NON_SQUARE_MODULES = 1073809666u;
        public const uint PROP_QR_SYMBOL_SIZE = 1073809668u;
        public const uint PROP_UPC_ENABLED = 1073811457u;
        public const uint PROP_UPC_EXPANSION = 1073811458u;
        public const uint PROP_UPC_SUPPLEMENTALS = 1073811459u;
        public const uint PROP_UPC_SHORT_MARGIN = 1073811460u;
        public const uint PROP_UPC_EXTRA_PROCESSING = 1073811461u;
        public const uint PROP_UPC_IMPROVE_BOUNDS = 1073811462u;
        public const uint PROP_C93_ENABLED = 1073811713u;
        public const uint PROP_C93_SHORT_MARGIN = 1073811714u;
        public const uint PROP_C93_IMPROVE_BOUNDS = 1073811715u;
        public const uint PROP_RSS_ENABLED = 1073812225u;
        public const uint PROP_CC_ENABLED = 1073812481u;
        public const uint PROP_S25_2SS_ENABLED = 1073812737u;
        public const uint PROP_S25_2SS_LENGTHS = 1073812738u;
        public const uint PROP_S25_3SS_ENABLED = 1073812739u;
        public const uint PROP_S25_3SS_LENGTHS = 1073812740u;
        public const uint PROP_S25_2SS_IMPROVE_BOUNDS = 1073812741u;
        public const uint PROP_S25_3SS_IMPROVE_BOUNDS = 1073812742u;
        public const uint PROP_MSIP_ENABLED = 1073812993u;
        public const uint PROP_MSIP_CHECKSUM = 1073812994u;
        public const uint PROP_MSIP_IMPROVE_BOUNDS = 1073812995u;
        public const uint PROP_PHARMA_ENABLED = 1073813249u;
        public const uint PROP_PHARMA_MIN_BAR_COUNT = 1073813250u;
        public const uint PROP_PHARMA_MAX_BAR_COUNT = 1073813251u;
        public const uint PROP_PHARMA_MIN_VALUE = 1073813252u;
        public const uint PROP_PHARMA_MAX_VALUE = 1073813253u;
        public const uint PROP_PHARMA_ORIENTATION = 1073813254u;
        public const uint PROP_PHARMA_REVERSE = 1073813255u;
        public const uint PROP_PHARMA_COLOR_BARS = 1073813256u;
        public const uint PROP_C11_ENABLED = 1073813505u;
        public const uint PROP_C11_CHECKSUM = 1073813506u;
        public const uint PROP_C11_IMPROVE_BOUNDS = 1073813507u;
        public const uint PROP_M25_ENABLED = 1073813761u;
        public const uint PROP_M25_CHECKSUM = 1073813762u;
        public const uint PROP_M25_LENGTHS = 1073813763u;
        public const uint PROP_M25_IMPROVE_BOUNDS = 1073813764u;
        public const uint PROP_TP_ENABLED = 1073815809u;
        public const uint PROP_TP_IMPROVE_BOUNDS = 1073815811u;
        public const uint PROP_NEC25_ENABLED = 1073816065u;
        public const uint PROP_NEC25_CHECKSUM = 1073816066u;
        public const uint PROP_NEC25_LENGTHS = 1073816067u;
        public const uint PROP_NEC25_IMPROVE_BOUNDS = 1073816068u;
        public const uint PROP_OCR_ENABLED = 1073816321u;
        public const uint PROP_OCR_USER_TEMPLATES = 1342251778u;
        public const uint PROP_OCR_ACTIVE_TEMPLATES = 1073816323u;
        public const uint PROP_OCR_SINGLE_ROW = 1073816324u;
        public const uint PROP_OCR_PREFERRED_ORIENTATION = 1073816325u;
        public const uint PROP_OCR_STRIP_CHECKSUMS = 1073816326u;
        public const uint PROP_OCR_CHAR_DISABLE = 1073816327u;
        public const uint PROP_OCR_BUSY_BACKGROUND = 1073816328u;
        public const uint PROP_OCR_ISSUE_UNCERTAIN = 1073816329u;
        public const uint PROP_OCR_IGNORE_PASSPORT_CHECKSUMS = 1073816336u;
        public const uint PROP_VER_LINEAR_ENABLED = 1073816833u;
        public const uint PROP_VER_LINEAR_GRADE = 1073816834u;
        public const uint PROP_VER_LINEAR_NUM_SCANS = 1073816835u;
        public const uint PROP_VER_LINEAR_REF_MIN = 1073816836u;
        public const uint PROP_VER_LINEAR_REF_MAX = 1073816837u;
        public const uint PROP_VER_LINEAR_DPI = 1073816838u;
        public const uint PROP_VER_LINEAR_APERTURE = 1073816839u;
        public const uint PROP_HK25_ENABLED = 1073817089u;
        public const uint PROP_HK25_LENGTHS = 1073817090u;
        public const uint PROP_HK25_IMPROVE_BOUNDS = 1073817091u;
        public const uint PROP_VER_POSTAL_ENABLED = 1073817345u;
        public const uint PROP_VER_POSTAL_MAIL_TYPE = 1073817346u;
        public const uint PROP_VER_PDF_ENABLED = 1073819905u;
        public const uint PROP_VER_PDF_EXTRA_OUTPUT = 1073819906u;
        public const uint PROP_VER_PDF_APERTURE = 1073819907u;
        public const uint PROP_VER_DM_ENABLED = 1073820673u;
        public const uint PROP_KP_ENABLED = 1073820929u;
        //Properties - CircularBuffer
        public const uint PROP_CIRCULAR_BUFFER_HEIGHT = 1073817601u;
        public const uint PROP_CIRCULAR_BUFFER_STATE = 1073817602u;
        //Properties - Version
        public const uint PROP_VERSION_BUILD = 1073774593u;
        public const uint PROP_VERSION_COMPONENTS_AUTHORIZED = 1073774594u;
        public const uint PROP_VERSION_COMPONENTS_PRESENT = 1073774595u;
        public const uint PROP_VERSION_CONFIGURATION = 1342210052u;
        public const uint PROP_VERSION_COPYRIGHTS = 1610645509u;
        public const uint PROP_VERSION_MAJOR = 1073774598u;
        public const uint PROP_VERSION_MINOR = 1073774599u;
        public const uint PROP_VERSION_TRADEMARKS = 1610645512u;
        public const uint PROP_VERSION_COMMENTS = 1610645513u;
        public const uint PROP_VERSION_COMPANY_NAME = 1342210064u;
        public const uint PROP_VERSION_PRODUCT_NAME = 1342210065u;
        public const uint PROP_VERSION_TIMESTAMP = 1342210066u;
        public const uint PROP_VERSION_COMPONENTS_AUTHORIZED_EX = 1073774611u;
        public const uint PROP_VERSION_COMPONENTS_PRESENT_EX = 1073774612u;

        //Entry point functions



        [DllImport("SD2.dll", EntryPoint = "SD_ComputeAGC")]
        public static extern int ComputeAGC(int Handle);

        /// <summary>
        /// Takes no handle; its int result has the same type as the Handle parameter of every other
        /// entry point except GetLastError.
        /// </summary>
        [DllImport("SD2.dll", EntryPoint = "SD_Create")]
        public static extern int Create();

        /// <summary>
        /// The native int result is returned as is; nothing in this class checks or translates it.
        /// </summary>
        [DllImport("SD2.dll", EntryPoint = "SD_Decode")]
        public static extern int Decode(int Handle);

        [DllImport("SD2.dll", EntryPoint = "SD_Destroy")]
        public static extern int Destroy(int Handle);

        /// <summary>
        /// Takes no handle, so its signature does not tie the reported error to any one decoder.
        /// </summary>
        [DllImport("SD2.dll", EntryPoint = "SD_GetLastError")]
        public static extern int GetLastError();

        /// <summary>
        /// Every Get overload binds to the native SD_Get, and C# picks one by the type of the third
        /// argument. A byte[] is blittable, so it is pinned and passed as a pointer to its first
        /// element with no length, and native writes land directly in the caller's array.
        /// </summary>
        [DllImport("SD2.dll", EntryPoint = "SD_Get")]
        public static extern int Get(int Handle, uint Property, byte[] Data);

        /// <summary>
        /// out int passes the address of a 4-byte slot that the native call fills.
        /// </summary>
        [DllImport("SD2.dll", EntryPoint = "SD_Get")]
        public static extern int Get(int Handle, uint Property, out int Data);

        /// <summary>
        /// out IntPtr receives a pointer-sized value written by native code; this class neither
        /// copies nor frees the memory it refers to.
        /// </summary>
        [DllImport("SD2.dll", EntryPoint = "SD_Get")]
        public static extern int Get(int Handle, uint Property, out System.IntPtr Data);

        /// <summary>
        /// ref passes the address of the caller's struct, so its current fields go in and the
        /// native side can overwrite them; STRUCT_POINT is 8 bytes.
        /// </summary>
        [DllImport("SD2.dll", EntryPoint = "SD_Get")]
        public static extern int Get(int Handle, uint Property, ref STRUCT_POINT Data);

        /// <summary>
        /// STRUCT_BOUNDS holds four points inline, eight ints or 32 bytes, passed the same way.
        /// </summary>
        [DllImport("SD2.dll", EntryPoint = "SD_Get")]
        public static extern int Get(int Handle, uint Property, ref STRUCT_BOUNDS Data);

        /// <summary>
        /// Three ints, 12 bytes, passed by address like the other struct overloads.
        /// </summary>
        [DllImport("SD2.dll", EntryPoint = "SD_Get")]
        public static extern int Get(int Handle, uint Property, ref STRUCT_CIRC_BUFFER_STATE Data);

        /// <summary>
        /// Set overloads all bind to the native SD_Set: an IntPtr or int is passed as the value
        /// itself, while a byte[], a delegate or a ref struct is passed as a pointer.
        /// </summary>
        [DllImport("SD2.dll", EntryPoint = "SD_Set")]
        public static extern int Set(int Handle, uint Property, System.IntPtr Data);

        /// <summary>
        /// A delegate is marshalled as a native function pointer, and the marshaller does not keep
        /// it alive. The caller has to hold a reference to it for as long as native code may call
        /// it, or the garbage collector can reclaim it while the pointer is still stored.
        /// </summary>
        [DllImport("SD2.dll", EntryPoint = "SD_Set")]
        public static extern int Set(int Handle, uint Property, Callback Data);

        /// <summary>
        /// The same lifetime rule applies to StatusCallback, whose target receives the handle and
        /// an int status.
        /// </summary>
        [DllImport("SD2.dll", EntryPoint = "SD_Set")]
        public static extern int Set(int Handle, uint Property, StatusCallback Data);




        /// <summary>
        /// Carries the int option values and masks. A uint mask above int.MaxValue, such as one
        /// including CONST_USPS4CB (0x80000000), needs an unchecked cast to int to fit this
        /// parameter.
        /// </summary>
        [DllImport("SD2.dll", EntryPoint = "SD_Set")]
        public static extern int Set(int Handle, uint Property, int Data);

        /// <summary>
        /// Passes the array's address with no length argument.
        /// </summary>
        [DllImport("SD2.dll", EntryPoint = "SD_Set")]
        public static extern int Set(int Handle, uint Property, byte[] Data);

        /// <summary>
        /// Passed by reference: the engine reads the state through a pointer to the caller's struct.
        /// </summary>
        [DllImport("SD2.dll", EntryPoint = "SD_Set")]
        public static extern int Set(int Handle, uint Property, ref STRUCT_CIRC_BUFFER_STATE Data);

        /// <summary>
        /// Native code calls this with the decoder handle; see the lifetime rule at the delegate
        /// overload of Set.
        /// </summary>
        public delegate void Callback(int Handle);
        public delegate void StatusCallback(int Handle, int Status);

        //Structures

        public struct STRUCT_POINT
        {
            /// <summary>
            /// None of these structs has a StructLayout attribute, and C# structs default to
            /// sequential layout, so fields marshal in declaration order: X at offset 0 and Y at
            /// offset 4.
            /// </summary>
            public int X;
            public int Y;
        }

        public struct STRUCT_BOUNDS
        {
            /// <summary>
            /// Points sit at offsets 0, 8, 16 and 24 for a 32-byte total; reordering these fields
            /// changes which corner the native side fills into which field.
            /// </summary>
            public STRUCT_POINT Point0;
            public STRUCT_POINT Point1;
            public STRUCT_POINT Point2;
            public STRUCT_POINT Point3;
        }
        
        /// <summary>
        /// Three consecutive ints, FrameID at offset 0, Line at 4 and State at 8; this one layout
        /// is both filled by Get and sent by Set.
        /// </summary>
        public struct STRUCT_CIRC_BUFFER_STATE
        {
            public int FrameID;
            public int Line;
            public int State;
        }

    }
}
