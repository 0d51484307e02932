# Settings the game reads for the local Parse and S3 stand-ins; source it from bash, from any folder (`. stubs/services/env.sh`).
_services_dir="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
export PARSE_SERVER_URL=http://127.0.0.1:1337/parse
export PARSE_APPLICATION_ID=starfall
export PARSE_MASTER_KEY=starfall-master
export S3_BASE_URL=http://127.0.0.1:4568/example-content-bucket
export STREAMING_ASSETS_PATH="$_services_dir/run/StreamingAssets"
unset _services_dir
