#!/bin/bash
# Stand-in for the base controller: answers the program's serial protocol on standard input and
# output, which socat joins to the pseudo-terminal linked as COM1. VOLTS and DEGREES are its
# readings; only the callsigns listed in SITES (space separated, all when unset) answer a SEND.
while IFS= read -r -d $'\r' line; do
	line=${line#C1A}
	case "$line" in
	VOLTAGE) printf 'VOLTAGE %s\r\n' "${VOLTS:-12.6}" ;;
	TEMPERAT) printf 'TEMPERAT %s\r\n' "${DEGREES:-78}" ;;
	SEND\ *)
		# SEND <callsign>[ VIA <vias>]:<password> <remote> <outputs>
		call=${line#SEND }
		answer=${call#*:}
		call=${call%%[ :]*}
		if [ -z "${SITES+set}" ] || [[ " $SITES " == *" $call "* ]]; then
			printf '%s:%s\r\n' "$call" "${answer#* }"
		fi ;;
	*) printf 'OK %s\r\n' "$line" ;;
	esac
done
