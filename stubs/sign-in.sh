#!/usr/bin/env bash
# STAND-IN for Google's sign-in service, which is not rebuilt here. For the user named on the
# command line it stores the token that a finished sign-in stores, in the folder where
# GoogleWebAuthorizationBroker (Google.Apis.Auth 1.78.0) looks first, so the broker takes it and
# opens no browser. The Drive stand-in beside it never sends the token anywhere.
# Usage: bash stubs/sign-in.sh USER
set -eu
user=${1:?usage: sign-in.sh USER}
dir="${XDG_DATA_HOME:-$HOME/.local/share}/google-filedatastore/Google.Apis.Auth"
mkdir -p "$dir"
token() { head -c 32 /dev/urandom | base64 | tr '+/' '-_' | tr -d '='; }
now=$(date -u +%Y-%m-%dT%H:%M:%S.000)
cat > "$dir/Google.Apis.Auth.OAuth2.Responses.TokenResponse-$user" <<JSON
{"access_token":"$(token)","token_type":"Bearer","expires_in":3599,"refresh_token":"$(token)","scope":"https://www.googleapis.com/auth/drive","Issued":"$now+00:00","IssuedUtc":"${now}Z"}
JSON
echo "signed in: $user"
