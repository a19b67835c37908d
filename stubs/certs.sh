#!/bin/bash
# Stand-in certificates, made with openssl into folder DIR (first argument) and never committed:
#  - a test CA for the stand-in servers, and a server certificate for the three outside hosts;
#  - a ZALSABEX test CA (CN first in its subject) with a practice's client certificate (ValneVan);
#  - a care provider test CA (O=agentschap Centraal Informatiepunt Beroepen Gezondheidszorg) with a
#    care provider's client certificate (SBVZ).
# With a second argument HOMEDIR, installs them in the Mono stores of that HOME: the server CA as
# trusted (cert-sync --user), the two client certificates with their keys in the "My" store, and
# the "MY" store folder that the programs open. Safe to run twice.
set -e
DIR=$1
mkdir -p "$DIR" && cd "$DIR"
maak_ca() { # name subject
    [ -f "$1.crt" ] || openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -keyout "$1.key" -out "$1.crt" -subj "$2" 2>/dev/null
}
volle_sleutel() { # key: Mono refuses a key whose private values are not all at full length
    openssl rsa -in "$1" -noout -text | awk '/^[^ ]/ { v = $1; next } { gsub(/[ :]/, ""); h[v] = h[v] $0 }
        END { for (v in h) { sub(/^(00)+/, "", h[v]); l[v] = length(h[v]) / 2 }; n = l["modulus:"]
              exit !(l["privateExponent:"] == n && l["prime1:"] == n / 2 && l["prime2:"] == n / 2 &&
                     l["exponent1:"] == n / 2 && l["exponent2:"] == n / 2 && l["coefficient:"] == n / 2) }'
}
maak_cert() { # name subject ca [extensions]
    [ -f "$1.crt" ] && return
    until openssl genrsa -out "$1.key" 2048 2>/dev/null && volle_sleutel "$1.key"; do :; done
    openssl req -new -key "$1.key" -out "$1.csr" -subj "$2" 2>/dev/null
    printf '%s\n' "${4:-basicConstraints=CA:FALSE}" > "$1.ext"
    openssl x509 -req -in "$1.csr" -CA "$3.crt" -CAkey "$3.key" -CAcreateserial -days 3650 -out "$1.crt" -extfile "$1.ext" 2>/dev/null
    openssl pkcs12 -export -in "$1.crt" -inkey "$1.key" -out "$1.pfx" -passout pass:test \
        -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1
}
maak_ca server-ca "/CN=ZENVOBEX Stand-in Server CA/O=Stub"
maak_cert server "/CN=webservice.sbv-z.nl" server-ca \
    "subjectAltName=DNS:webservice.sbv-z.nl,DNS:api.piensupport.nl,DNS:start.zorgsomonline.nl"
maak_ca zalsabex-ca "/CN=ZALSABEX Test CA/O=Stub"
maak_cert praktijk "/CN=Tandartspraktijk Test/O=Stub" zalsabex-ca
maak_ca uzi-ca "/O=agentschap Centraal Informatiepunt Beroepen Gezondheidszorg/CN=UZI Test CA"
maak_cert zorgverlener "/CN=Zorgverlener Test/O=Stub" uzi-ca
if [ -n "$2" ]; then
    export HOME=$2
    mkdir -p "$HOME/.config/.mono/certs/My"
    ln -sfn My "$HOME/.config/.mono/certs/MY"
    cert-sync --quiet --user server-ca.crt >/dev/null
    for c in praktijk zorgverlener; do
        certmgr -importKey -c -p test My "$c.pfx" >/dev/null
        certmgr -add -c My "$c.crt" >/dev/null
    done
fi
