// Stand-in for the ads/billing SDK's ad enums: ad kinds and placements.
public enum AD_MODE { INTERSTITIAL, AD_MODE_TABLE, BANNER_DOWNWARD, BANNER_UPWARD }

public enum AD_POS { POP, AD_POS_CENTER, PAUSE, RESUME }
