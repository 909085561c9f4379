#!/usr/bin/env bash
# Makes a key folder for the UKey driver stand-in (ReadKeyDll.c): a self-signed certificate with
# its private key, a serial and a PIN, as a key from the vendor would carry.
#   make-key.sh DIR [--sm2] [--register]
# --sm2: an SM2 key and certificate (signed with SM3) instead of RSA.
# --register: also a registration record (_BRITETOR_REGISTERINFO_), as a key registered earlier holds.
# SERIAL and PIN may be set in the environment; the PIN defaults to 123456.
set -euo pipefail
dir=$1; shift
sm2=0; register=0
for option in "$@"; do
  case $option in
    --sm2) sm2=1 ;;
    --register) register=1 ;;
    *) echo "unknown option $option" >&2; exit 2 ;;
  esac
done
serial=${SERIAL:-UK$(openssl rand -hex 6 | tr a-f A-F)}
mkdir -p "$dir"
if [ $sm2 = 1 ]; then
  openssl genpkey -algorithm EC -pkeyopt ec_paramgen_curve:SM2 -out "$dir/key.pem" 2>/dev/null
  openssl req -x509 -new -key "$dir/key.pem" -sm3 -sigopt distid:1234567812345678 -subj "/CN=$serial/O=Test/C=CN" -days 3650 -outform DER -out "$dir/cert.der"
else
  openssl req -x509 -newkey rsa:2048 -nodes -keyout "$dir/key.pem" -subj "/CN=$serial/O=Test/C=CN" -days 3650 -outform DER -out "$dir/cert.der" 2>/dev/null
fi
printf '%s\n' "$serial" > "$dir/serial"
printf '%s\n' "${PIN:-123456}" > "$dir/pin"
if [ $register = 1 ]; then
  cat > "$dir/_BRITETOR_REGISTERINFO_" <<XML
<registry><ukey><serialNumber>$serial</serialNumber></ukey><user><id>0001</id><name>测试用户</name><company>测试单位</company><position>职员</position><direction>郑州</direction><extra></extra></user><products><product name="pdf"><all>allow</all></product><product name="tsa"><all>allow</all></product></products></registry>
XML
fi
echo "$dir: key $serial"
