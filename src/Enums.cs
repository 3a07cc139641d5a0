namespace welvaNor;

/// <summary>
/// The 15 channel groups. A channel's four group slots hold 1–15 for A–O; 0 means no group.
/// </summary>
public enum GroupLetter { A, B, C, D, E, F, G, H, I, J, K, L, M, N, O }

public enum ChannelBandwidth { Wide, Narrow }

public enum RxModulation { Auto, FM, AM, USB }

public enum PTTIDs { Off, BOT, EOT, Both }

/// <summary>
/// Which part of a codeplug file is taken into the image.
/// </summary>
public enum CodePlugLoadAction { All, Settings, Tuning }

public enum SettingType { OnOff, Options, Number, SNumber, Text }

public enum Endianness { Little, Big }
