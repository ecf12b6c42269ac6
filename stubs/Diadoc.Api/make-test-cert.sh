#!/usr/bin/env bash
# Test certificate for certificate sign-in to the Diadoc stand-in (stubs/Diadoc.Api): an RSA certificate with its
# private key in Mono's personal store (CurrentUser My), for the seeded user "Иванов Иван Иванович" of ООО "Ромашка"
# (INN 7701234567). Makes it when the store does not hold it yet; prints its thumbprint (hex digits) either way.
set -euo pipefail
subject="/CN=Иванов Иван Иванович/INN=7701234567/O=ООО Ромашка"
# One run at a time (tests may start it side by side), so that the store gets one such certificate.
exec 9>"${TMPDIR:-/tmp}/make-test-cert.lock"
flock 9
# The certificate's thumbprint (hex digits) from Mono's store folder; nothing when the store lacks it.
thumbprint() {
    for f in "${XDG_CONFIG_HOME:-$HOME/.config}"/.mono/certs/My/*.cer; do
        if openssl x509 -inform der -in "$f" -noout -subject -nameopt utf8 2>/dev/null | grep "CN=Иванов Иван Иванович" >/dev/null; then
            openssl x509 -inform der -in "$f" -noout -fingerprint -sha1 | sed 's/.*=//; s/://g'
            break
        fi
    done
}
if [ -z "$(thumbprint)" ]; then
    dir=$(mktemp -d)
    trap 'rm -rf "$dir"' EXIT
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -utf8 -subj "$subject" \
        -keyout "$dir/key.pem" -out "$dir/cert.pem" 2>/dev/null
    # Mono reads PKCS#12 with 3DES/SHA1, not OpenSSL 3's default AES.
    openssl pkcs12 -export -inkey "$dir/key.pem" -in "$dir/cert.pem" -out "$dir/cert.pfx" -passout pass:test \
        -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1
    certmgr -add -c -p test My "$dir/cert.pfx" >/dev/null
fi
thumbprint
