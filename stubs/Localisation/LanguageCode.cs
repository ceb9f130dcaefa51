// Stands in for M2H's Localization package (LanguageCode): ISO 639-1 codes, some with regions, in an order fixed by saved prefs (EN = 44).
public enum LanguageCode
{
	N,
	AA, AB, AF, AM,
	AR, AR_SA, AR_EG, AR_DZ, AR_YE, AR_JO, AR_KW, AR_BH, AR_IQ, AR_MA, AR_LY, AR_OM, AR_SY, AR_LB, AR_AE, AR_QA,
	AS, AY, AZ, BA, BE, BG, BH, BI, BN, BO, BR, CA, CO, CS, CY, DA,
	DE, DE_AT, DE_LI, DE_CH, DE_LU,
	DZ, EL,
	EN, EN_US, EN_AU, EN_NZ, EN_IE, EN_ZA, EN_JM, EN_BZ, EN_TT,
	EO, ES, ET, EU, FA, FI, FJ, FO, FR, FY, GA, GD, GL, GN, GU, HA, HE, HI, HR, HU, HY, IA, ID, IE, IK, IS, IT, IU,
	JA, JV, KA, KK, KL, KM, KN, KO, KS, KU, KY, LA, LN, LO, LT, LV, MG, MI, MK, ML, MN, MO, MR, MS, MT, MY,
	NA, NE, NL, NO, OC, OM, OR, PA, PL, PS, PT, PT_BR, QU, RM, RN, RO, RU, RW, SA, SD, SG, SH, SI, SK, SL, SM, SN, SO, SQ, SR,
	SS, ST, SU, SV, SW, TA, TE, TG, TH, TI, TK, TL, TN, TO, TR, TS, TT, TW, UG, UK, UR, UZ, VI, VO, WO, XH, YI, YO, ZA,
	ZH, ZH_TW, ZH_CN, ZH_HK, ZH_SG,
	ZU
}
