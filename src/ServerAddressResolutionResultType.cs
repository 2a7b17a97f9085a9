
/// <summary>
/// VALID_LITERAL_IP_ADDRESS at 0 is the default; HOST_NOT_FOUND and MALFORMED_SERVER_ADDRESS take
/// values 2 and 3.
/// </summary>
public enum ServerAddressResolutionResultType {
	VALID_LITERAL_IP_ADDRESS,
	FOUND_IP_ADDRESS_FROM_DNS_LOOKUP,
	HOST_NOT_FOUND,
	MALFORMED_SERVER_ADDRESS,
}
